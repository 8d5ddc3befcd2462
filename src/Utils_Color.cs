using UnityEngine;

/// <summary>
/// Named colours of the UI: text and button states, tints and floating combat numbers.
/// </summary>
public static class Utils_Color
{
    /// <summary>
    /// Opaque white: the plain tint of a sprite, and light text on dark buttons.
    /// </summary>
    public static readonly Color White = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Fully transparent: an image that is cleared rather than hidden.
    /// </summary>
    public static readonly Color Empty = new Color32(255, 255, 255, 0);
    /// <summary>
    /// Dark brown of normal button and label text (the colour of the gold price text).
    /// </summary>
    public static readonly Color Black_Text = new Color32(40, 12, 1, 255);
    /// <summary>
    /// Secondary, sold-out or "pre" states.
    /// </summary>
    public static readonly Color Yellow_Text = new Color32(255, 214, 77, 255);
    /// <summary>
    /// A price the player cannot afford.
    /// </summary>
    public static readonly Color Red_Text = new Color32(226, 47, 47, 255);
    /// <summary>
    /// Highlight of a selected tab icon (the green of upgraded card names).
    /// </summary>
    public static readonly Color Green_Btn = new Color32(155, 226, 84, 255);
    /// <summary>
    /// Tint of a character sprite that is pre-selected as a target.
    /// </summary>
    public static readonly Color Green_Character = new Color32(160, 255, 160, 255);
    /// <summary>
    /// Floating number of normal damage and of heals to armour.
    /// </summary>
    public static readonly Color Damage_White = new Color32(255, 255, 255, 255);
    /// <summary>
    /// "Miss" and fixed-damage texts.
    /// </summary>
    public static readonly Color Damage_Black = new Color32(30, 30, 30, 255);
    /// <summary>
    /// Critical hit.
    /// </summary>
    public static readonly Color Damage_Orgine = new Color32(255, 140, 0, 255);
    /// <summary>
    /// Healing.
    /// </summary>
    public static readonly Color Damage_Green = new Color32(90, 220, 90, 255);
}
