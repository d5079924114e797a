/*
 * Holds the three buttons of the avatar dialog.
 */
using UnityEngine;

public class SetAvatarView : PersonalNextView
{
    public ButtonView takePhoto;
    public ButtonView selectPhoto;
    public ButtonView cancel;
}
