/*
 * Keeps the project's MaterialDefinition list and finds the definition for a Material through a
 * dictionary. Init builds that dictionary after initializing each definition. GetDefinition can
 * also create and register a missing definition.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialDefinitions : MonoBehaviourSingleton<MaterialDefinitions>
{
    public List<Material> Materials = new List<Material>();
    public List<MaterialDefinition> Definitions = new List<MaterialDefinition>();

    public bool IgnoreNoMaterialDefinitionError = false;

    protected Dictionary<Material, MaterialDefinition> materialToDefinition = new Dictionary<Material, MaterialDefinition>();

    public override void Init()
    {
        foreach (MaterialDefinition md in Definitions)
        {
            md.Init();
        }

        InitDictionary();
    }

    public void InitDictionary()
    {
        materialToDefinition.Clear();

        foreach (MaterialDefinition md in Definitions)
        {
            // Dictionary.Add throws if two definitions share a Material or if one has none, so
            // each definition needs its own non-null Material.
            materialToDefinition.Add(md.Material, md);
        }
    }

    public MaterialDefinition GetDefinition(Material material)
    {
        MaterialDefinition result = null;
        if (materialToDefinition.ContainsKey(material))
        {
            result = materialToDefinition[material];
        }

        // Unless the flag is set, a missing material gets an empty definition whose ID is its
        // index in Definitions; with the flag set, the result is null. Init should run first, or a
        // material already in the list gets a second definition.
        if (!IgnoreNoMaterialDefinitionError && result == null)
        {
            MaterialDefinition newDefinition = new MaterialDefinition();
            newDefinition.ID = Definitions.Count;
            Definitions.Add(newDefinition);
            newDefinition.Material = material;
            newDefinition.Init();
            materialToDefinition.Add(material, newDefinition);
            result = newDefinition;
        }

        return result;
    }
}
