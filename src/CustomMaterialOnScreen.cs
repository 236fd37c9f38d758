using UnityEngine;

/// <summary>
/// Gives named access to the properties of its renderer's material.
/// </summary>
public class CustomMaterialOnScreen : MonoBehaviour
{
    public class MaterialProperty
    {
        private readonly Material material;

        private readonly string name;

        public MaterialProperty(Material material, string name)
        {
            this.material = material;
            this.name = name;
        }

        public void SetValue(object value)
        {
            if (value is Texture || value == null)
            {
                material.SetTexture(name, (Texture)value);
            }
            else if (value is Color)
            {
                material.SetColor(name, (Color)value);
            }
            else
            {
                material.SetFloat(name, System.Convert.ToSingle(value));
            }
        }
    }

    public MaterialProperty GetMaterialProperty(string name)
    {
        return new MaterialProperty(GetComponent<Renderer>().material, name);
    }
}
