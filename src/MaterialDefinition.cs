/*
 * Describes the shader properties of one material. Properties are read back from the material and
 * CustomProperties are not; both share one combined index with Properties first. Init turns each
 * property name into a shader ID and fills the name-to-ID and ID-to-index lookups that the name
 * and ID queries need. DefaultValue boxes one value of the declared type, RetriveValue copies the
 * material's current value into it, and Lerp blends two such values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialDefinition
{
    [SerializeField]
    protected List<MaterialPropertyDefinition> Properties = new List<MaterialPropertyDefinition>();
    [SerializeField]
    protected List<CustomMaterialPropertyDefinition> CustomProperties = new List<CustomMaterialPropertyDefinition>();

    public Material Material;
    public int ID = -1;

    /// <summary>
    /// Only Init fills these lookups. Unity does not serialize Dictionary fields, so they start
    /// empty after loading.
    /// </summary>
    protected Dictionary<string, int> nameToID = new Dictionary<string, int>();
    protected Dictionary<int, int> idToPropertyIndex = new Dictionary<int, int>();

    public enum MaterialPropertyType
    {
        Undefined,
        Float,
        Color,
        Vector,
        Texture,
        Matrix,
    }

    [Serializable]
    public class DefaultValue
    {
        [SerializeField]
        public MaterialPropertyType Type;

        [SerializeField]
        private float floatValue;
        [SerializeField]
        private Texture textureValue;
        [SerializeField]
        private Color colorValue = Color.magenta;
        [SerializeField]
        private Vector4 vectorValue = Vector4.zero;
        [SerializeField]
        private Matrix4x4 matrixValue = Matrix4x4.identity;

        public DefaultValue(MaterialPropertyType type)
        {
            Type = type;
        }

        public float GetFloat()
        {
            return floatValue;
        }

        public Color GetColor()
        {
            return colorValue;
        }

        public Vector4 GetVector()
        {
            return vectorValue;
        }

        public Texture GetTexture()
        {
            return textureValue;
        }

        public Matrix4x4 GetMatrix()
        {
            return matrixValue;
        }

        public object Get()
        {
            switch (Type)
            {
                case MaterialPropertyType.Float:
                    return floatValue;
                case MaterialPropertyType.Color:
                    return colorValue;
                case MaterialPropertyType.Vector:
                    return vectorValue;
                case MaterialPropertyType.Texture:
                    return textureValue;
                case MaterialPropertyType.Matrix:
                    return matrixValue;
            }
            return null;
        }

        /// <summary>
        /// value must be boxed as exactly the type for Type; for example, a boxed double or int in
        /// the Float case throws InvalidCastException on unboxing. A null value resets the field to
        /// 0, black, a zero vector, a null texture or the identity matrix, so a null Color default
        /// gives black rather than the magenta initial value.
        /// </summary>
        public void Set(object value)
        {
            switch (Type)
            {
                case MaterialPropertyType.Float:
                    floatValue = value == null ? 0 : (float)value;
                    break;
                case MaterialPropertyType.Color:
                    colorValue = value == null ? Color.black : (Color)value;
                    break;
                case MaterialPropertyType.Vector:
                    vectorValue = value == null ? Vector4.zero : (Vector4)value;
                    break;
                case MaterialPropertyType.Texture:
                    textureValue = value == null ? null : (Texture)value;
                    break;
                case MaterialPropertyType.Matrix:
                    matrixValue = value == null ? Matrix4x4.identity : (Matrix4x4)value;
                    break;
            }
        }
    }

    [Serializable]
    public class MaterialPropertyDefinition
    {
        public MaterialPropertyType Type;
        public DefaultValue DefaultValue;
        public string Name = string.Empty;
        public int ID = -1;
        public bool Retrivable = true;

        public MaterialPropertyDefinition()
        {
        }

        /// <summary>
        /// Works out the shader ID at once, so a property built here can be read back without Init.
        /// The parameterless constructor leaves ID at -1 until InitDictionaries sets it.
        /// </summary>
        public MaterialPropertyDefinition(MaterialPropertyType type, string name, object defaultValue = null, bool retrivable = true)
        {
            Type = type;
            Name = name;
            ID = Shader.PropertyToID(name);

            DefaultValue = new DefaultValue(type);
            DefaultValue.Set(defaultValue);

            Retrivable = retrivable;
        }

        /// <summary>
        /// Overwrites the default with the material's current value, looked up by ID, so ID must be
        /// set first. Properties that are not retrievable keep their stored default.
        /// </summary>
        public void RetriveValue(Material material)
        {
            if (Retrivable)
            {
                switch (Type)
                {
                    case MaterialPropertyType.Float:
                        DefaultValue.Set(material.GetFloat(ID));
                        break;
                    case MaterialPropertyType.Color:
                        DefaultValue.Set(material.GetColor(ID));
                        break;
                    case MaterialPropertyType.Vector:
                        DefaultValue.Set(material.GetVector(ID));
                        break;
                    case MaterialPropertyType.Texture:
                        DefaultValue.Set(material.GetTexture(ID));
                        break;
                    case MaterialPropertyType.Matrix:
                        DefaultValue.Set(material.GetMatrix(ID));
                        break;
                }
            }
        }
        /// <summary>
        /// v1 and v2 must be boxed values of this property's Type. Unity's Lerp functions clamp t
        /// to 0..1, so floats 2 and 4 with t 0.25 give 2.5, and t 1.5 gives 4. Textures cannot
        /// blend and give v1. Matrices are blended column by column, which is the same as blending
        /// each element. Undefined gives null.
        /// </summary>
        public object Lerp(object v1, object v2, float t)
        {
            object result = null;
            switch (Type)
            {
                case MaterialPropertyType.Float:
                    result = Mathf.Lerp((float)v1, (float)v2, t);
                    break;
                case MaterialPropertyType.Color:
                    result = Color.Lerp((Color)v1, (Color)v2, t);
                    break;
                case MaterialPropertyType.Vector:
                    result = Vector4.Lerp((Vector4)v1, (Vector4)v2, t);
                    break;
                case MaterialPropertyType.Texture:
                    result = v1;
                    break;
                case MaterialPropertyType.Matrix:
                    Matrix4x4 rm = new Matrix4x4();

                    Matrix4x4 m1 = (Matrix4x4)v1;
                    Matrix4x4 m2 = (Matrix4x4)v2;

                    rm.SetColumn(0, Vector4.Lerp(m1.GetColumn(0), m2.GetColumn(0), t));
                    rm.SetColumn(1, Vector4.Lerp(m1.GetColumn(1), m2.GetColumn(1), t));
                    rm.SetColumn(2, Vector4.Lerp(m1.GetColumn(2), m2.GetColumn(2), t));
                    rm.SetColumn(3, Vector4.Lerp(m1.GetColumn(3), m2.GetColumn(3), t));

                    result = rm;

                    break;
            }
            return result;
        }
    }

    [Serializable]
    public class CustomMaterialPropertyDefinition : MaterialPropertyDefinition
    {
        public CustomMaterialPropertyDefinition()
            : base()
        {
            Retrivable = false;
        }
    }

    /// <summary>
    /// Maps the combined index. With 3 Properties and 2 CustomProperties, indices 0–2 hit
    /// Properties, 3–4 hit CustomProperties (4 gives CustomProperties[1]), and 5 or more give null.
    /// index must not be negative.
    /// </summary>
    public MaterialPropertyDefinition GetProperty(int index)
    {
        MaterialPropertyDefinition result = null;
        if (index < Properties.Count)
        {
            result = Properties[index];
        }
        else if (index < Properties.Count + CustomProperties.Count)
        {
            result = CustomProperties[index - Properties.Count];
        }
        return result;
    }

    public int GetPropertiesCount()
    {
        return Properties.Count + CustomProperties.Count;
    }

    public void Init()
    {
        InitDictionaries();
    }

    /// <summary>
    /// Walks both lists in combined-index order. Dictionary.Add throws on a repeated key, so names
    /// must be unique across both lists and this must run only once per instance. Properties added
    /// later are missing from the lookups.
    /// </summary>
    protected void InitDictionaries()
    {
        int index = 0;

        for (int i = 0; i < Properties.Count; i++)
        {
            MaterialPropertyDefinition mpd = Properties[i];
            mpd.ID = Shader.PropertyToID(mpd.Name);

            nameToID.Add(mpd.Name, mpd.ID);
            idToPropertyIndex.Add(mpd.ID, index);

            index++;
        }

        for (int i = 0; i < CustomProperties.Count; i++)
        {
            MaterialPropertyDefinition mpd = CustomProperties[i];
            mpd.ID = Shader.PropertyToID(mpd.Name);

            nameToID.Add(mpd.Name, mpd.ID);
            idToPropertyIndex.Add(mpd.ID, index);

            index++;
        }
    }

    /// <summary>
    /// Returns -1 for names that Init did not register.
    /// </summary>
    public int GetPropertyIndex(string propertyName)
    {
        int result = -1;
        if (nameToID.ContainsKey(propertyName))
        {
            result = GetPropertyIndex(nameToID[propertyName]);
        }
        return result;
    }

    public int GetPropertyIndex(int propertyID)
    {
        int result = -1;
        if (idToPropertyIndex.ContainsKey(propertyID))
        {
            result = idToPropertyIndex[propertyID];
        }
        return result;
    }

    /// <summary>
    /// Resolves the name to a shader ID, then to a combined index, then to the definition. Unknown
    /// names give null.
    /// </summary>
    public MaterialPropertyDefinition GetProperty(string propertyName)
    {
        int id = GetPropertyID(propertyName);
        if (id != -1)
        {
            return GetProperty(idToPropertyIndex[id]);
        }

        return null;
    }

    public int GetPropertyID(string propertyName)
    {
        if (nameToID.ContainsKey(propertyName))
        {
            return nameToID[propertyName];
        }

        return -1;
    }

    /// <summary>
    /// Returns the list itself, so a caller's changes reach this definition but not the lookups
    /// built by Init.
    /// </summary>
    public List<CustomMaterialPropertyDefinition> GetCustomProperties()
    {
        return CustomProperties;
    }
}
