using UnityEngine;

/// <summary>
/// Gives scripts the one T of the loaded scene; looked up again once a reload destroys the old one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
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
