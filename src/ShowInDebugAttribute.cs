using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInDebugAttribute : Attribute
{
}
