/*
 * A card type with an empty default constructor and an id constructor that stores nothing.
 */
using UnityEngine;

public class Card
{
	public Card(){}
	
	public Card(int cardId)
	{
	}
}
