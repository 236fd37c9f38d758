/*
 * Compares CrosshairType values by value and hashes each one as its integer.
 */
using System.Collections.Generic;

public class CrosshairTypeComparer: IEqualityComparer<CrosshairType>
{ 
    public bool Equals(CrosshairType x, CrosshairType y)
    { 
		return x == y;
	} 
	
	public int GetHashCode(CrosshairType obj)
	{ 
		return (int)obj;
	} 
}
