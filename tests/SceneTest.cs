using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a clean engine in a release build, with a save folder of its own and
/// nothing scheduled, and fails if the game logged an error or a message threw.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.Reset();
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "construction-tests", Guid.NewGuid().ToString("N"));
        ELANManager.CancelAllNotifications();
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A new scene object with the component T.
    /// </summary>
    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }

        return go.AddComponent<T>();
    }

    /// <summary>
    /// Gives the object a box collider of that size at its origin.
    /// </summary>
    protected static Collider Box(GameObject go, float size, bool trigger)
    {
        var collider = go.AddComponent<Collider>();
        collider.size = new Vector3(size, size, size);
        collider.isTrigger = trigger;
        return collider;
    }
}
