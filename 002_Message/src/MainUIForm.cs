/*
 * Marks itself Fixed in Awake, so Display and Hiding never touch the mask.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainUIForm : BaseUiForms
{
    private void Awake()
    {
        CurrentUIType.UIForm_Types = UIFormType.Fixed;
    }
}
