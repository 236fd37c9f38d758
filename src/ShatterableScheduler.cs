using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spreads queued shatterings over frames, a few per frame, so a blast that catches many objects
/// does not break them all in one frame. Made on the first order.
/// </summary>
public class ShatterableScheduler : MonoBehaviour
{
    private const int OrdersPerFrame = 4;

    private static ShatterableScheduler instance;

    private static readonly Queue<ShatterOrder> orders = new Queue<ShatterOrder>();

    public static void Add(ShatterOrder order)
    {
        if (instance == null)
        {
            instance = new GameObject("ShatterableScheduler").AddComponent<ShatterableScheduler>();
        }
        orders.Enqueue(order);
    }

    private void Update()
    {
        for (int i = 0; i < OrdersPerFrame && orders.Count > 0; i++)
        {
            orders.Dequeue().Execute();
        }
    }
}
