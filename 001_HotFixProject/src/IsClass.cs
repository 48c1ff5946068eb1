/*
 * Names twelve Unity UI and object kinds, from Text to TextMeshProUGUI, as enum values that code
 * can switch on.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AddressableAssets;
using HotFix_Project.UI;

namespace HotFix_Project
{
    public enum IsClass
    {
        Text,
        Button,
        Toggle,
        Slider,
        Image,
        InputField,
        ScrollRect,
        ToggleGroup,
        Sprite,
        GameObject,
        Dropdown,
        TextMeshProUGUI
    }
}
