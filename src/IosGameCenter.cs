using UnityEngine;

/// <summary>
/// Lazily created singleton. Unlike WeldatoLoginSystem it neither survives scene loads nor rejects
/// duplicates.
/// </summary>
public class IosGameCenter : MonoBehaviour
{
    public int m_nTempInit = 0;

    private static bool created = false;

    // singleton
    public static IosGameCenter Obj
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObject("IosGameCenter").AddComponent<IosGameCenter>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        Debug.Log("IosGameCenter Awake!!!!!");
    }

    private static IosGameCenter mInstance = null;
}
