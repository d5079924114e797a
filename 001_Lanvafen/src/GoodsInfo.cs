/*
 * Holds a goods id, a default style id and an item.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class GoodsInfo : MonoBehaviour {
	public int id;
	public string defalutStyleId;
	public GoodsItem item;
}
