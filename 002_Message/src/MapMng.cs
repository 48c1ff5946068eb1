/*
 * Component deriving from MonoSingleton<MapMng> that declares only public fields: an IsMakeMap
 * value, an int array and three ints.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MapMng : MonoSingleton<MapMng>
{
    public IsMakeMap isMakeMap;

    public int[] 地图需要设置的npcID数组;
    public int 读取地图ID = 1;
    public int 创造地图所属的ID = 1;
    public int 创造地块的数量 = 20;
}
