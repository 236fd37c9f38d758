/*
 * Lets .NET serialization store a LayerMask as its integer value under the key "v" and read it
 * back.
 */
using System.Runtime.Serialization;
using UnityEngine;

internal sealed class LayerMaskSerializationSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		LayerMask layerMask = (LayerMask)obj;
		info.AddValue("v", layerMask.value);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		LayerMask layerMask = (LayerMask)obj;
		layerMask.value = (int)info.GetValue("v", typeof(int));
		// LayerMask is a struct, so the changed copy must be returned for the new value to be
		// kept.
		obj = layerMask;
		return obj;
	}
}
