/*
 * Serializable deck save data: decks made of race and class byte arrays, plus DeckActiveIndex.
 */
using System;

[Serializable]
public class SoldierEquippedSlotDeck
{
    public byte[] RACES;
    public byte[] CLASSES;
}

[Serializable]
public class PlayerDecks : SaveGame
{
    public SoldierEquippedSlotDeck[] Decks;
    public byte DeckActiveIndex;
}
