using UnityEngine;

/// <summary>
/// Base for a behaviour that a scene holds once; Instance finds it on first use and again after it
/// was destroyed with its scene.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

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
}
