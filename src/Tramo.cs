/*
 * Serializable wrapper for an int array that starts as the single value 1.
 */
using System;
using UnityEngine;

[Serializable]
public class Tramo
{
	public int[] lista_piezas;
	
	public Tramo()
	{
		lista_piezas = new int[1];
		lista_piezas[0] = 1;
	}
} 
