/*
 * Sets itself up in Awake as a translucent popup, so Display applies the mask.
 */
using UnityEngine;

public class ChengJIuForm : BaseUiForms
{
    private void Awake()
    {
        CurrentUIType.UIForm_LucencyTypes = UIFormLucencyType.Translucency;
        CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }
}
