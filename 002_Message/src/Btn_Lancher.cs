/*
 * Gives each UI form subclass its display settings by writing CurrentUIType in Awake: most are
 * marked PopUp and some are also Translucency. A separate MonoBehaviour logs a constant number
 * when its button is clicked.
 */
using SkillBridge.Message;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ShowSeleteButtonLayer : BaseUiForms
{
    private void Awake()
    {
        this.CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }
}

/// <summary>
/// Sets nothing, so this form keeps whatever CurrentUIType defaults BaseUiForms gives it.
/// </summary>
public class StartForm : BaseUiForms
{

}

public class SundryForm : BaseUiForms
{
    private void Awake()
    {
        this.CurrentUIType.UIForm_LucencyTypes = UIFormLucencyType.Translucency;
        this.CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }
}
public class TaskForm : BaseUiForms
{
    private void Awake()
    {
        this.CurrentUIType.UIForm_LucencyTypes = UIFormLucencyType.Translucency;
        this.CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }
}


public class Tips : BaseUiForms
{
    private void Awake()
    {
    }
}

public class Test : MonoBehaviour
{
    public Button button;
    void Awake()
    {
        // The button must be assigned in the Inspector before Awake runs, or AddListener is called
        // on null.
        button.onClick.AddListener(() =>
        {
            print(11111111111);
        });

    }

}

public class ZhuCe : BaseUiForms
{
    private void Awake()
    {
        this.CurrentUIType.UIForm_Types = UIFormType.PopUp;
    }


}
