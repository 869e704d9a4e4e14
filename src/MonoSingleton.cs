/*
 * Keeps one shared component per type T. Instance() returns the stored instance, or else finds one
 * in the scene or creates a new GameObject to carry it. Awake registers the first copy and
 * destroys any later one, and OnDestroy clears the slot so the next lookup searches again.
 */
using UnityEngine;

public class MonoSingleton<T>:MonoBehaviour where T:MonoBehaviour
{
    static T instance;
    static bool inited=false;
    public static T Instance()
    {
        if(instance==null)
        {
            instance = FindObjectOfType<T>();
            if(instance==null)
            {
                var o = new GameObject(typeof(T).ToString());
                instance = o.AddComponent<T>();
            }
            // The static inited flag stops this call and the one in Awake from both running Init
            // for the same T.
            if (!inited)
            {
                (instance as MonoSingleton<T>).Init();
            }
        }
        return instance;
    }

    protected void Awake()
    {
        if(instance==null)
        {
            instance = this as T;
            if(!inited)
            {
                Init();
            }
        }else
        {
            Destroy(this);     
        }
    }

    protected virtual void Init()
    {
        inited = true;

    }
    private void OnDestroy()
    {
        Debug.Log("Destroy " + typeof(T));
        if (instance == this as T)
        {
            instance = null;
        }
    }

}
