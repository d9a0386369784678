/*
 * An asset that holds a serialized list of store entries, each with a name, a cost, a character id
 * and a sprite.
 */
using System.Collections.Generic;
using UnityEngine;


public class StoreAsset : ScriptableObject
{
    [System.Serializable]
    public class StoreData
    {
        public string Name;
        public int    Cost;
        public int    CharaId;
        public Sprite CharaSprite;
    }


    public List<StoreData> Store;

}
