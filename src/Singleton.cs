/*
 * Finds one scene object of type T only when needed and caches it. Destroy only clears the cache,
 * so the next Instance read searches again.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // If no object is found, this stays null, and the search runs again on the next
                // read.
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    public void Destroy()
    {
        instance = null;
    }
}
