/*
 * Hosts the ILRuntime interpreter for the hot-update assembly and drives its entry points. OnStart
 * creates the AppDomain. LoadHotFixAssembly loads the DLL and PDB bytes, then registers the JSON
 * redirection, a cross-binding adaptor, and the delegate adaptors and convertors that interpreted
 * code needs to hand callbacks to Unity events, DOTween, threads, Addressables and LINQ. EnterGame
 * then invokes the static HotFix_Project.Main.Init. After that, the Unity Update, LateUpdate and
 * FixedUpdate messages forward each frame to the static methods of the same name. The required
 * order is OnStart, a load that returns true, then EnterGame; the two streams live in fields until
 * OnDestroy closes them.
 */
using ILRuntime.Runtime.Enviorment;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


internal class ILRuntimeWapper : MonoSingleton<ILRuntimeWapper>
{

    /// <summary>
    /// Gates the per-frame forwarding. It stays false until EnterGame, so the three update messages
    /// invoke nothing before Init has been called.
    /// </summary>
    private bool isGameStart = false;
    /// <summary>
    /// Interpreter domain that owns every loaded hot-update type. It is null until OnStart runs, so
    /// LoadHotFixAssembly, EnterGame and the update messages all depend on OnStart having run
    /// first.
    /// </summary>
    private AppDomain appdomain;
    /// <summary>
    /// Wraps the byte arrays passed to LoadHotFixAssembly. These are fields rather than locals so
    /// the streams outlive the load call and OnDestroy can close them.
    /// </summary>
    MemoryStream dllStream;
    MemoryStream pdbStream;

    /// <summary>
    /// Resets the flag and builds a fresh domain. Anything loaded into a domain held earlier stops
    /// being reachable once this field is replaced.
    /// </summary>
    protected override void OnStart()
    {
        isGameStart = false;
        appdomain = new ILRuntime.Runtime.Enviorment.AppDomain();
    }

    /// <summary>
    /// 加载热更DLL
    /// </summary>
    public bool LoadHotFixAssembly(byte[] dll, byte[] pdb)
    {
        // Both arrays must be non-null. The MemoryStream constructor throws ArgumentNullException
        // on null, and these lines sit outside the try, so that exception reaches the caller
        // instead of producing a false return.
        dllStream = new MemoryStream(dll);
        pdbStream = new MemoryStream(pdb);


        try
        {
            // If loading throws, the method returns false before any adaptor or delegate is registered.
            appdomain.LoadAssembly(dllStream, pdbStream, new ILRuntime.Mono.Cecil.Pdb.PdbReaderProvider());
        }
        catch (System.Exception e)
        {
            // Logs the exception with a reminder that the DLL must be built first. The streams
            // created above stay assigned, so OnDestroy still closes them.
            Debug.LogError("加载热更DLL失败,确保已经编译DLL\n" + e);
            return false;
        }

        //Unity主工程的Mono Runtime需要有一份ILRuntime所整合的CLR实例的引用，这个事通过猴子补丁的方式实现的
        //详细解释请参考：https://ourpalm.github.io/ILRuntime/public/v1/guide/faq.html#_3-%E7%8C%B4%E5%AD%90%E8%A1%A5%E4%B8%81%E6%98%AF%E4%BB%80%E4%B9%88
        //猴子补丁
        LitJson.JsonMapper.RegisterILRuntimeCLRRedirection(appdomain);
        // Registers the coroutine cross-binding adaptor so interpreted classes can stand in for
        // that host type. Like the JSON redirection above it, this must be in place before
        // EnterGame runs interpreted code that relies on it.
        appdomain.RegisterCrossBindingAdaptor(new Assets.Scripts.ILRuntimeAdaptor.CoroutineAdapter());
  
        #region 热更跨域委托注册
        // RegisterMethodDelegate and RegisterFunctionDelegate let an interpreted method be wrapped
        // as an Action or Func with the listed type arguments. RegisterDelegateConvertor then
        // turns that Action or Func into another delegate type with the same signature. For
        // example, an interpreted handler passed to a UnityAction<string> parameter becomes an
        // Action<string>, and the convertor below wraps it in a UnityAction<string> that forwards
        // the single argument.
        appdomain.DelegateManager.RegisterMethodDelegate<System.String>();
        // Each convertor casts action to the Action or Func matching the target delegate's
        // parameters and return type. Most are placed right after the registration of that Action
        // or Func.
        appdomain.DelegateManager.RegisterDelegateConvertor<UnityEngine.Events.UnityAction<System.String>>((action) =>
        {
            return new UnityEngine.Events.UnityAction<System.String>((arg0) =>
            {
                ((System.Action<System.String>)action)(arg0);
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject>();
        // The GameObject argument reaches the interpreted handler unchanged.
        appdomain.DelegateManager.RegisterDelegateConvertor<EventTriggerListener.VoidDelegate>((action) =>
        {
            return new EventTriggerListener.VoidDelegate((arg0) =>
            {
                ((System.Action<UnityEngine.GameObject>)action)(arg0);
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<System.Int32>();
        appdomain.DelegateManager.RegisterDelegateConvertor<UnityEngine.Events.UnityAction<System.Int32>>((action) =>
        {
            return new UnityEngine.Events.UnityAction<System.Int32>((arg0) =>
            {
                ((System.Action<System.Int32>)action)(arg0);
            });
        });
        // Maps ParameterizedThreadStart onto Action<object>, which is registered a few calls later
        // by RegisterMethodDelegate<System.Object>.
        appdomain.DelegateManager.RegisterDelegateConvertor<System.Threading.ParameterizedThreadStart>((action) =>
        {
            return new System.Threading.ParameterizedThreadStart((arg1) =>
            {
                ((System.Action<System.Object>)action)(arg1);
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<System.Int64>();
        appdomain.DelegateManager.RegisterMethodDelegate<System.Object>();
        // Delegates over ILTypeInstance cover lambdas whose parameter is an object of an
        // interpreted class, for example a predicate returning bool over hot-update instances.
        appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Boolean>();
        // Lets interpreted code receive Addressables completion handles for Sprite. Later calls do
        // the same for TextAsset, GameObject, Material, Shader and Object.
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.Sprite>>();
        appdomain.DelegateManager.RegisterMethodDelegate<System.Object, SkillBridge.Message.NetMessage>();
        appdomain.DelegateManager.RegisterMethodDelegate<System.Int32, System.String>();
        // ThreadStart, like UnityAction and TweenCallback further down, takes no arguments, so its
        // wrapper simply calls the parameterless Action.
        appdomain.DelegateManager.RegisterDelegateConvertor<System.Threading.ThreadStart>((action) =>
        {
            return new System.Threading.ThreadStart(() =>
            {
                ((System.Action)action)();
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<System.Boolean>();
        appdomain.DelegateManager.RegisterDelegateConvertor<UnityEngine.Events.UnityAction<System.Boolean>>((action) =>
        {
            return new UnityEngine.Events.UnityAction<System.Boolean>((arg0) =>
            {
                ((System.Action<System.Boolean>)action)(arg0);
            });
        });
        appdomain.DelegateManager.RegisterDelegateConvertor<UnityEngine.Events.UnityAction>((action) =>
        {
            return new UnityEngine.Events.UnityAction(() =>
            {
                ((System.Action)action)();
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.TextAsset>>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.EventSystems.PointerEventData>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Double, System.Single>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.GameObject>>();
        appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.String, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.String, System.Int32>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.Material>>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.Shader>>();
        appdomain.DelegateManager.RegisterMethodDelegate<TMPro.TMP_LinkInfo>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NTaskInfo, System.Boolean>();
        appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.TweenCallback>((action) =>
        {
            return new DG.Tweening.TweenCallback(() =>
            {
                ((System.Action)action)();
            });
        });
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Single>();
        // DOGetter and DOSetter are the getter and setter delegates DOTween uses to tween a value.
        // With these two convertors, an interpreted Func<float> can supply the current value and
        // an interpreted Action<float> can receive each interpolated one.
        appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.Core.DOGetter<System.Single>>((action) =>
        {
            return new DG.Tweening.Core.DOGetter<System.Single>(() =>
            {
                return ((System.Func<System.Single>)action)();
            });
        });
        appdomain.DelegateManager.RegisterMethodDelegate<System.Single>();
        appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.Core.DOSetter<System.Single>>((action) =>
        {
            return new DG.Tweening.Core.DOSetter<System.Single>((pNewValue) =>
            {
                ((System.Action<System.Single>)action)(pNewValue);
            });
        });
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.BattlePlayerInfo, System.Boolean>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<UnityEngine.Object>>();
        appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Collider2D>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NMapItemInfo, System.Boolean>();
        // Predicates and selectors over KeyValuePair serve LINQ queries on pair sequences keyed by
        // GameObject or by interpreted instances. The last type argument is the lambda's return
        // type: bool for filters, GameObject for projections.
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, ILRuntime.Runtime.Intepreter.ILTypeInstance>, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NMapMonsterInfo, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, ILRuntime.Runtime.Intepreter.ILTypeInstance>, UnityEngine.GameObject>();
        appdomain.DelegateManager.RegisterFunctionDelegate<UnityEngine.GameObject, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<ILRuntime.Runtime.Intepreter.ILTypeInstance, UnityEngine.GameObject>, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<ILRuntime.Runtime.Intepreter.ILTypeInstance, UnityEngine.GameObject>, UnityEngine.GameObject>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Int32>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Int64>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NAuctionInfo, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<System.String, System.Double>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NAffixMetadata, System.Boolean>();
        appdomain.DelegateManager.RegisterMethodDelegate<System.IAsyncResult>();
        appdomain.DelegateManager.RegisterDelegateConvertor<System.AsyncCallback>((action) =>
        {
            return new System.AsyncCallback((arg0) =>
            {
                ((System.Action<System.IAsyncResult>)action)(arg0);
            });
        });
        appdomain.DelegateManager.RegisterFunctionDelegate<System.String, System.Single>();
        // Registers one Func<T, bool> per host-side definition type, so interpreted code can pass
        // a predicate over any of these types, for example to LINQ Where or List.Find.
        appdomain.DelegateManager.RegisterFunctionDelegate<AchievementDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<AffixDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<AltarDenfine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<BuffDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<CommonDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<CreateHeroDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<DailogDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<EquipDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ExpDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ItemDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<MapDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<MapInfoDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<MapTransferDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<NewDailogAndTaskContentDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<NewTaskDenfine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<NoticeDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<NpcDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<PrescriptionDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<TalentDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<TaskDefine, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ItemDefine, System.Int32>();
        appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Int32>();
        // Comparison convertors let an interpreted two-argument Func returning int be passed where
        // a Comparison<T> is required, such as List<T>.Sort. The wrapper returns the Func's result
        // unchanged, so negative, zero and positive keep their usual ordering meaning.
        appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<ILRuntime.Runtime.Intepreter.ILTypeInstance>>((action) =>
        {
            return new System.Comparison<ILRuntime.Runtime.Intepreter.ILTypeInstance>((x, y) =>
            {
                return ((System.Func<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Int32>)action)(x, y);
            });
        });
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NFriendInfo, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.NFriendInfo, SkillBridge.Message.NFriendInfo, System.Int32>();
        appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<SkillBridge.Message.NFriendInfo>>((action) =>
        {
            return new System.Comparison<SkillBridge.Message.NFriendInfo>((x, y) =>
            {
                return ((System.Func<SkillBridge.Message.NFriendInfo, SkillBridge.Message.NFriendInfo, System.Int32>)action)(x, y);
            });
        });
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.ChatMessage, System.Boolean>();
        appdomain.DelegateManager.RegisterFunctionDelegate<SkillBridge.Message.ChatMessage, SkillBridge.Message.ChatMessage, System.Int32>();
        appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<SkillBridge.Message.ChatMessage>>((action) =>
        {
            return new System.Comparison<SkillBridge.Message.ChatMessage>((x, y) =>
            {
                return ((System.Func<SkillBridge.Message.ChatMessage, SkillBridge.Message.ChatMessage, System.Int32>)action)(x, y);
            });
        });
        #endregion
        // True means the assembly is loaded and every registration above has run. Only after that
        // is it valid to call EnterGame.
        return true;
    }


    /// <summary>
    /// 进入游戏
    /// </summary>
    public void EnterGame()
    {
        // The flag is set before Init is invoked, so the update messages start forwarding on later
        // frames even if Init throws.
        isGameStart = true;
        // Passing a null instance and null arguments calls the static, parameterless Init of
        // HotFix_Project.Main inside the interpreter.
        appdomain.Invoke("HotFix_Project.Main", "Init", null, null);
    }

    /// <summary>
    /// Unity calls Update, LateUpdate and FixedUpdate on this component. Once the flag is set, each
    /// one forwards to the static, parameterless method of the same name on HotFix_Project.Main.
    /// </summary>
    void Update()
    {
        if (isGameStart)
        {
            appdomain.Invoke("HotFix_Project.Main", "Update", null, null);
        }
    }
    private void LateUpdate()
    {
        if (isGameStart)
        {
            appdomain.Invoke("HotFix_Project.Main", "LateUpdate", null, null);
        }
    }

    private void FixedUpdate()
    {
        if (isGameStart)
        {
            appdomain.Invoke("HotFix_Project.Main", "FixedUpdate", null, null);
        }
    }

    /// <summary>
    /// Both streams are still null if LoadHotFixAssembly was never called, hence the checks. The
    /// fields are cleared after closing.
    /// </summary>
    private void OnDestroy()
    {
        if(dllStream!=null)
        {
            dllStream.Close();
        }
        if(pdbStream!=null)
        {
            pdbStream.Close();
        }
        dllStream = null;
        pdbStream = null;
    }
}
