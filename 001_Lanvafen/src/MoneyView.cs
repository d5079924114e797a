using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Wallet view with no behaviour of its own beyond PersonalNextView.
/// </summary>
public class MoneyView : PersonalNextView
{
}
