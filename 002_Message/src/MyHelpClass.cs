/*
 * Static helpers usable without an instance: name-based child lookup, component replacement,
 * transform resets, child destruction, random distinct values and UniRx delay timers. All the
 * lookup methods rest on the private depth-first FindChildGameObject, and the Transform overloads
 * just forward to the GameObject versions. Lookups that miss log an error and return null, except
 * ChildAddComponent, which returns null without logging.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class MyHelpClass : MonoBehaviour
{
    /// <summary>
    /// Transform.Find tries direct children or a slash path first, so a direct child always beats
    /// deeper ones; after that, the first branch in child order that holds a match wins.
    /// </summary>
    static Transform FindChildGameObject(GameObject ParentName, string ChildName)
    {
        Transform childGame = ParentName.transform.Find(ChildName);
        if (childGame == null)
        {
            foreach (Transform Child in ParentName.transform)
            {
                childGame = FindChildGameObject(Child.gameObject, ChildName);
                if (childGame != null)
                {
                    break;
                }
            }
        }

        return childGame;
    }

    /// <summary>
    /// A found child that lacks T still yields null, and in that case nothing is logged.
    /// </summary>
    public static T GetChildComponent<T>(GameObject Parent, string ChildName) where T : Component
    {
        Transform Tran = FindChildGameObject(Parent, ChildName);
        if (Tran != null)
        {
            return Tran.GetComponent<T>();
        }

        Debug.LogError("父物体:" + Parent.name + ":下无法查找到:" + ChildName);
        return null;
    }

    public static T GetChildComponent<T>(Transform Parent, string ChildName) where T : Component
    {
        return GetChildComponent<T>(Parent.gameObject, ChildName);
    }

    public static GameObject GetChildGameObject(Transform Parent, string ChildName)
    {
        return GetChildGameObject(Parent.gameObject, ChildName);
    }
    public static GameObject GetChildGameObject(GameObject Parent, string ChildName)
    {
        Transform Tran = FindChildGameObject(Parent, ChildName);
        if (Tran != null)
        {
            return Tran.gameObject;
        }

        Debug.LogError("父物体:" + Parent.name + ":下无法查找到:" + ChildName);
        return null;
    }

    /// <summary>
    /// Existing T components are destroyed before a new one is added, so the caller gets a fresh
    /// instance; null means the child was not found.
    /// </summary>
    public static T ChildAddComponent<T>(GameObject Parent, string ChildName) where T : Component
    {
        Transform Tran = FindChildGameObject(Parent, ChildName);
        if (Tran != null)
        {
            T[] ts = Tran.GetComponents<T>();
            for (int i = 0; i < ts.Length; i++)
            {
                if (ts[i] != null)
                {
                    Destroy(ts[i]);
                }
            }

            return Tran.gameObject.AddComponent<T>();
        }

        return null;
    }

    public static void AddSetParent(Transform Parent, Transform Child)
    {
        Child.SetParent(Parent, false);
        Child.localEulerAngles = Vector3.zero;
        Child.localPosition = Vector3.zero;
        Child.localScale = Vector3.one;
    }
    
    public static void SetYuanDian(Transform gameTran)
    {
        gameTran.transform.localEulerAngles = Vector3.zero;
        gameTran.transform.localPosition = Vector3.zero;
        gameTran.transform.localScale = Vector3.one;
    }

    public static void DestroyAllChild(Transform Parent, int index = 0)
    {
        // Children before index are kept: with 4 children and index 1, children 1 to 3 are
        // destroyed. Destroy is deferred, so childCount is stable during the loop.
        for (int i = index; i < Parent.childCount; i++)
        {
            Destroy(Parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Fills length slots with distinct ints from minValue up to but excluding maxValue, and
    /// redraws whenever a value already appears in an earlier slot. length must not exceed maxValue
    /// - minValue, or no unused value is left to draw. Example: length 3 with range 1 to 4 yields
    /// some ordering of 1, 2, 3.
    /// </summary>
    public static int[] GetIntArr(int length, int minValue, int maxValue)
    {
        int[] intArr = new int[length];
        var i = 0;
        bool IsRepeat = false;
        while (i < length)
        {
            var randomValue = UnityEngine.Random.Range(minValue, maxValue);

            if (i >= 1)
            {
                for (int j = 0; j < i; j++)
                {
                    // The candidate is written into slot i while scanning; on a repeat, the
                    // continue below leaves i unchanged, so the next draw overwrites that slot.
                    if (intArr[j] == randomValue)
                    {
                        IsRepeat = true;
                    }
                    else
                    {
                        intArr[i] = randomValue;
                    }
                }

                if (IsRepeat)
                {
                    IsRepeat = false;
                    continue;
                }
            }
            else
            {
                intArr[i] = randomValue;
            }

            i++;
        }

        return intArr;
    }
    
    /// <summary>
    /// 取数组的所有值 各种类型都可以
    /// </summary>
    /// <param name="objArr">传入数组</param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] GetObjArr<T>(params T[] objArr)
    {
        // Returns the inputs in random order by drawing random indices and rejecting any element
        // whose hash code matches one already placed. Elements must be non-null with distinct hash
        // codes for every slot to be fillable. Example: for (a, b, c), drawing indices 2, 2, 0, 1
        // places c, rejects the second c, then places a and b, giving c, a, b.
        T[] TArr = new T[objArr.Length];
        var i = 0;
        bool IsRepeat = false;
        while (i < objArr.Length)
        {
            var randomValue = UnityEngine.Random.Range(0, objArr.Length);
            var T1 = objArr[randomValue];
            
            if (i >= 1)
            {
                for (int j = 0; j < i; j++)
                {
                    if (TArr[j].GetHashCode() == T1.GetHashCode())
                    {
                        IsRepeat = true;
                    }
                    else
                    {
                        TArr[i] = T1;
                    }
                }

                if (IsRepeat)
                {
                    IsRepeat = false;
                    continue;
                }
            }
            else
            {
                TArr[i] = T1;
            }

            i++;
        }

        return TArr;
    }

    public static void DFStartCoroutine(float time,GameObject game,Action<long> action)
    {
        // Observable.Timer fires once after time seconds with the value 0; AddTo ties the
        // subscription to game, so destroying game first cancels the callback.
        Observable.Timer(TimeSpan.FromSeconds(time))
            .Subscribe(action)
            .AddTo(game);
    }
    
    public static void DFStartCoroutine(float time, Action<long> action)
    {
        // Same one-shot delay, but the subscription is tied to no object, so the action still runs
        // if the caller is destroyed in the meantime.
        Observable.Timer(TimeSpan.FromSeconds(time))
            .Subscribe(action);
    }
    
    /// <summary>
    /// Behaves like the two-argument DFStartCoroutine but takes time as a double.
    /// </summary>
    public static void UniRxTimer(double time, Action<long> action)
    {
        Observable.Timer(TimeSpan.FromSeconds(time))
            .Subscribe(action);
    }
    
    public static void MyDebug(string content)
    {
        Debug.Log(content);
    }
}
