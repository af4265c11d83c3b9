/*
 * Prop with no behaviour of its own beyond PropsBase; Start and Update are empty.
 */
using UnityEngine;


public class BigShipProp : PropsBase 
{
    void Start () 
	{
	}
	
	void Update () 
	{

	}
}
