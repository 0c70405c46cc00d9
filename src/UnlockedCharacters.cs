/*
 * Serializable list of unlocked character ids, starting empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class UnlockedCharacters
{
    public List<int> unlockedCharacterIDs;

    public UnlockedCharacters()
    {
        unlockedCharacterIDs = new List<int>();
    }
}
