/*
 * MonoBehaviour that only carries an integer id on its GameObject.
 */
using UnityEngine;

public class GoodBase : MonoBehaviour
{
	public int id;
}
