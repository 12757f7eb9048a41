// Stand-in for the minimap asset's marker component, which no registry serves: it draws nothing.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
}
