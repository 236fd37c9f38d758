/*
 * Registry of screen definitions keyed by distributorName, filled from child components in Awake
 * and later by AddNewDefinition, and reachable through the static Instance that the most recent
 * Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonitorScreenDistributorCollector : MonoBehaviour
{
	public static MonitorScreenDistributorCollector Instance;

	Dictionary<string, MonitorScreenDistributorDefinition> monitorDefinitionsDictionary = new Dictionary<string, MonitorScreenDistributorDefinition>();
	
	void Awake()
	{
		Instance = this;

		MonitorScreenDistributorDefinition[] screenDistributorDefinitions = GetComponentsInChildren<MonitorScreenDistributorDefinition>();
		
		for (int i = 0; i < screenDistributorDefinitions.Length; i++)
		{
			// Dictionary.Add throws on a duplicate or null name, so names must be unique.
			monitorDefinitionsDictionary.Add(screenDistributorDefinitions[i].distributorName, screenDistributorDefinitions[i]);
		}
	}
	
	public void AddNewDefinition(MonitorScreenDistributorDefinition definition)
	{
		monitorDefinitionsDictionary.Add(definition.distributorName, definition);
	}
	
	public MonitorScreenDistributorDefinition GetDistributorDefinition(string definitionName)
	{
		MonitorScreenDistributorDefinition returnDefinition = null;
		// An unknown name leaves the result null.
		monitorDefinitionsDictionary.TryGetValue(definitionName, out returnDefinition);

		return returnDefinition;
	}
}
