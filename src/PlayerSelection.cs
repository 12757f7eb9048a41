using UnityEngine;

public class PlayerSelection : MonoBehaviour
{
    // The chosen character: 0, the first, until something chooses.
    public static int currentIndex;
}
