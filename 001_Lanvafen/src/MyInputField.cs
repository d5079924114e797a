/*
 * An InputField subclass that adds no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyInputField : InputField
{
}
