/*
 * A serializable pair of portrait and name that GUIManager.Dialog shows next to a speaker's
 * message.
 */
using System;
using UnityEngine;

[Serializable]
public class Character {
    public Sprite PortraitImage;
    public string Name;
}
