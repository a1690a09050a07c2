/*
 * Blends the assigned Animation toward one of two named clips, chosen by a boolean, through a
 * static instance set in Start.
 */
using UnityEngine;

public class ScreenAnimation : MonoBehaviour
{
    public Animation anim;
    public string Screenon;
    public string Screenoff;
    public static ScreenAnimation Instance;

    private void Start()
    {
        Instance = this;
    }

    public void SetActiveWindow(bool state)
    {
        if (state)
        {
            anim.Blend(Screenon);
        }
        else
        {
            anim.Blend(Screenoff);
        }
    }
}
