/*
 * Stores prefabs by key and, after each addition, publishes a ResourceMessage whose SpriteName is
 * that key.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using UnityEngine;

public class PrefabRepository : Definitions<string, GameObject>
{
    private IMessageBus _messageBus;

    public PrefabRepository(IMessageBus messageBus)
    {
        _messageBus = messageBus;
    }

	internal void Add (string key, GameObject prefab)
	{
        AddDefinition(key, prefab);
        _messageBus.Publish(new ResourceMessage(this, key));
	}
}
