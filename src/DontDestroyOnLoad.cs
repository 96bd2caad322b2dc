/*
 * Keeps only the topmost marked object across scene loads, since nested marked children return
 * early.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    protected virtual void Awake()
    {
        for (var t = transform.parent; t; t = t.parent)
            if (t.GetComponent<DontDestroyOnLoad>())
                return;

        DontDestroyOnLoad(gameObject);
    }
}
