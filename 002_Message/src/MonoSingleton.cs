/*
 * Gives a MonoBehaviour type a static Instance, found in the scene on first access. When global is
 * set, the first object to Awake registers itself and survives scene loads, and any later
 * duplicate destroys its whole GameObject. OnStart is the hook subclasses use in place of Awake.
 */
using UnityEngine;
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    /// <summary>
    /// With global off, Awake neither registers the object nor removes duplicates, so Instance
    /// falls back to FindObjectOfType.
    /// </summary>
    public bool global = true;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        Debug.LogWarningFormat("{0}[{1}] Awake", typeof(T), GetInstanceID());
        if (global)
        {
            // A duplicate returns before OnStart, so its subclass setup never runs.
            if (instance != null && instance != gameObject.GetComponent<T>())
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            instance = gameObject.GetComponent<T>();
        }
        OnStart();
    }
    protected virtual void OnStart() { }

}
