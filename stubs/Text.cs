// Part of the Unity engine stand-in: a UI text that shows nothing.
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
}
