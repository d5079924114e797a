/*
 * Empty marker: ChangeLauguage retranslates LanguageItem texts only beneath objects that carry it.
 */
using UnityEngine;

public class LanguageView : MonoBehaviour
{
 
}
