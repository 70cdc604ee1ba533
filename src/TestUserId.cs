/*
 * Keeps its GameObject across scene loads via DontDestroyOnLoad in Awake.
 */
using UnityEngine;

public class TestUserId : MonoBehaviour
{
    public TestUserId()
    {
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
