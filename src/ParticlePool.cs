/*
 * Scene-wide access point that hands out particle effect instances from an ObjectPool and takes
 * them back. Each Create method takes a free instance for the prefab, positions or parents it, and
 * activates it. Each returns null when the pool gives nothing. RecycleFx returns an instance to
 * the pool; ParticleDestroyer calls it once an effect's duration has passed.
 */
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    public ObjectPool fxPool;

    public bool enableDebug = false;

    private static ParticlePool instance;
    public static ParticlePool Instance
    {
        get
        {
            // When no ParticlePool exists in the scene, this logs a message and returns null, so
            // callers get a null reference.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ParticlePool)) as ParticlePool;
                if (!instance)
                {
                    Debug.Log("Can not find ParticlePool instance");
                }
            }
            return instance;
        }
    }
    void OnDestroy()
    {
        instance = null;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Passes number both as the count and as the last ObjectPool argument, with false in between;
    /// CreateFxDynamic uses 1, true and 3 instead.
    /// </summary>
    public void RegisterPrefab(GameObject prefab, int number)
    {
        fxPool.RegisterPrefab(prefab, number, false, number);
    }

    public bool CheckHasPrefab(GameObject prefab)
    {
        return fxPool.CheckPrefabInPool(prefab);
    }

    /// <summary>
    /// Registers an unknown prefab on first use, so callers need not register it first; the
    /// instance is not parented.
    /// </summary>
    public GameObject CreateFxDynamic(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!fxPool.CheckPrefabInPool(prefab))
        {
            fxPool.RegisterPrefab(prefab, 1, true, 3);
        }
        return CreateFx(prefab, position, rotation);
    }

    /// <summary>
    /// Same steps as CreateFx with no parent: world position and rotation are set before
    /// activation.
    /// </summary>
    public GameObject CreateFxWithoutDynamicGroup(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (enableDebug)
        {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }
        var instance = fxPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return null;
        }

        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);

        return instance;
    }

    public GameObject CreateFx(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (enableDebug)
        {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }
        var instance = fxPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return null;
        }
        // The world pose is kept while reparenting, then overwritten by the given position and
        // rotation, so the effect lands at exactly those world values.
        if (parent != null)
        {
            instance.transform.SetParent(parent, true);
        }
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);

        return instance;
    }

	public GameObject CreateFx(Transform parent, GameObject prefab)
	{
        if (enableDebug)
        {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }
        var instance = fxPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return null;
        }
		// Reparents and then zeroes the local position and rotation, so the effect sits at the
		// parent's origin with its orientation.
		instance.transform.SetParent(parent);
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
        instance.SetActive(true);

        return instance;
	}

    public GameObject SkillPreviewCreateFx(GameObject prefab, Vector3 position, Quaternion rotation, int layer)
    {
        if (enableDebug)
        {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        var instance = fxPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return null;
        }

        // Only the GameObjects that carry a Renderer get the new layer; other objects in the
        // hierarchy keep theirs.
        var renders = instance.GetComponentsInChildren<Renderer>();
        foreach (var r in renders)
        {
            r.gameObject.layer = layer;
        }

        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);

        // After activation, any Init method on the instance's components is called, and a missing
        // receiver is not an error.
        instance.SendMessage("Init", SendMessageOptions.DontRequireReceiver);

        return instance;
    }

    public GameObject CreateFx(GameObject prefab)
    {
        if (enableDebug)
        {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }
        var instance = fxPool.GetFreeObject(prefab);
        if (instance == null)
        {
            return null;
        }
        // Activates the instance wherever the pool left it, with no position or parent set.
        instance.SetActive(true);

        return instance;
    }

    public void RecycleFx(GameObject instance)
    {
        if (enableDebug)
        {
            Debug.Log("RecycleFx " + instance.name, instance);
        }
        fxPool.SetFreeObject(instance);
    }
}
