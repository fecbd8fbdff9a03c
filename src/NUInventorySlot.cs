/*
 * Plain data holder pairing a category, an id and a socket name.
 */
using System;
using System.Xml.Serialization;
using MiniJSON;

[Serializable]
public class NUInventorySlot {

    public string category;
    public string id;
    public string socket;

    public NUInventorySlot() {
    }
}
