/*
 * Configures itself in Awake as a translucent popup, so showing it applies a mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeForm : BaseUiForms
{
    private void Awake()
    {
        CurrentUIType.UIForm_LucencyTypes = UIFormLucencyType.Translucency;
        CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }
}
