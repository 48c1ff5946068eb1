/*
 * Runs a 2D tile-map editor inside a Unity scene. Start builds one palette button per sprite; a
 * palette click either retextures the block following the mouse or spawns a new one. Each frame,
 * Update snaps the dragged block to a half-block grid, handles Delete, highlights and displays the
 * last selected block, scrolls the canvas and rewrites every block's ID, Pos, Icon and Depth. Each
 * placed block is an EditorBlockInfo pairing its GameObject with a MapBlockInfo record, and these
 * records are exported to and imported from JSON in the MapDataInput field. SelectedMapBlock is
 * the block being dragged, while LastSelectedMapBlock is the one shown and edited.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapCreator : MonoBehaviour
{
    public RectTransform Canvas;
    public Sprite[] MapBlocks;//预设地图块
    public Transform MapBlockList;//地图块选择列表
    public GameObject ButtonPrefab;//动态按钮原件
    public GameObject MapBlockPrefab;//地图块原件
    public Text IDText;//地图块id
    public Text PosText;//地图块位置
    public Text IconText;//地图块图片
    public Text DepthText;//地图块层级
    public Text NpcsText;//地图块npcId
    public Text ItemsText;//地图块itemid
    public Text IsTransferText;//是否传送点
    public Text TransferMapIdText;//传送地图id
    public InputField IsTransferInputField;
    public Text TransferMapBlockIdText;//传送地图块id
    public InputField TransferMapBlockIdInputField;

    public Toggle IsGlobalTransfer;
 

    private List<Button> MapBlocksPrefabButton = new List<Button>();
    /// <summary>
    /// Half of each size is one grid step. Update snaps positions to multiples of these halves.
    /// </summary>
    private float BlockWidth = 2.06f;
    private float BlockHeight = 1.84f;
    /// <summary>
    /// While set, Update moves this block to the cursor every frame and the Delete key can remove
    /// it.
    /// </summary>
    private GameObject SelectedMapBlock;//选中地图块(用与区分鼠标启用)
    /// <summary>
    /// Stays set after dragging stops, so the info panel, the NPC and item buttons and the transfer
    /// fields keep targeting this block. It is cleared when that same block is deleted and by
    /// ClearAllBlock.
    /// </summary>
    private GameObject LastSelectedMapBlock;//最后选中地图块(用于UI显示)
    /// <summary>
    /// The order of this list defines each block's exported ID, because Update writes the list
    /// index into MapBlockInfo.ID.
    /// </summary>
    List<EditorBlockInfo> editorBlockInfos = new List<EditorBlockInfo>();//编辑器地图块信息

    void Start()
    {
        for (int i = 0; i < MapBlocks.Length; i++)
        {
            var mapImage = MapBlocks[i];
            Button button = GameObject.Instantiate(ButtonPrefab, MapBlockList, false).GetComponent<Button>();
            button.image.sprite = mapImage;//设置图片
            // mapImage is declared inside the loop body, so each listener captures its own sprite
            // rather than a shared loop variable.
            button.onClick.AddListener(() => OnMapBlockPrefabClick(mapImage));//添加鼠标点击事件
            button.gameObject.SetActive(true);
            MapBlocksPrefabButton.Add(button);
        }
        // Update assigns isOn from the selected record every frame. Switching to a block with a
        // different value therefore fires this listener, which writes that same value back to the
        // now-selected record.
        IsGlobalTransfer.onValueChanged.AddListener((bool isOn) =>
        {
            if(LastSelectedMapBlock!=null)
            {
                var selectedEditorBlockInfo = editorBlockInfos.Where(e => e.blockGameObject == LastSelectedMapBlock).FirstOrDefault();
                selectedEditorBlockInfo.mapBlockInfo.IsGlobalTransfer = isOn;
            }
        });
    }

    /// <summary>
    /// 预设地图块按钮点击事件
    /// </summary>
    /// <param name="blockSprite">选中地图块图片</param>
    public void OnMapBlockPrefabClick(Sprite blockSprite)
    {
        // If a block is already being dragged, only its sprite changes. Otherwise a new block with
        // an empty MapBlockInfo is spawned and becomes both the dragged and the displayed block.
        if (SelectedMapBlock != null)//存在克隆地图块
        {
            SelectedMapBlock.GetComponent<SpriteRenderer>().sprite = blockSprite;//修改克隆地图块图片
        }
        else//不存在克隆地图块
        {
            GameObject blockGameObject = GameObject.Instantiate(MapBlockPrefab);//实例化克隆地图块
            blockGameObject.GetComponent<Map>().OnMouseDownAction = OnMapBlockClick;//克隆地图块点击事件
            blockGameObject.GetComponent<SpriteRenderer>().sprite = blockSprite;//修改克隆地图块图片
            editorBlockInfos.Add(new EditorBlockInfo() { blockGameObject = blockGameObject, mapBlockInfo = new MapBlockInfo() });//添加地图块信息
            SelectedMapBlock = blockGameObject;
            LastSelectedMapBlock = blockGameObject;
        }

    }

    /// <summary>
    /// 地图块点击事件
    /// </summary>
    private void OnMapBlockClick(GameObject gameObject)
    {
        // A click while dragging drops the dragged block where it is, unless the pointer is over a
        // UI element. In that case, or when nothing is being dragged, the clicked block starts
        // following the mouse.
        if (SelectedMapBlock != null)//存在克隆地图块
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                SelectedMapBlock = null;//取消选中地图块
                return;
            }
        }
        SelectedMapBlock = gameObject;//将选中地图块修改为新的克隆地图块
        LastSelectedMapBlock=gameObject;
    }

    void Update()
    {
        if (SelectedMapBlock != null)//存在克隆地图块
        {
            Vector3 mousePosition = Input.mousePosition;//获取鼠标点击位置
            var position = Camera.main.ScreenToWorldPoint(mousePosition);//屏幕坐标转世界坐标
            int x, y;
            // Formatting with "f0" rounds to a whole number, so each result is a grid index. For
            // example, world x 2.2 divided by 1.03 is about 2.14, which becomes index 2 and a
            // snapped x of 2.06.
            x = int.Parse((position.x / (BlockWidth / 2f)).ToString("f0"));
            y = int.Parse((position.y / (BlockHeight / 2f)).ToString("f0"));

            position.x = BlockWidth / 2f * x;
            position.y = BlockHeight / 2f * y;
            SelectedMapBlock.transform.position = position;//将克隆地图块位置修改为鼠标坐标
            // A higher grid row gets a lower sortingOrder, so blocks further up draw behind blocks
            // further down; row 3, for example, gets order -3.
            SelectedMapBlock.GetComponent<SpriteRenderer>().sortingOrder = -y;
            // Delete is only checked while a block is being dragged.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                if (SelectedMapBlock != null)//存在克隆地图块
                {
                    //摧毁 2个信息隔离的列表对应的地图块
                    var selectedEditorBlockInfo = editorBlockInfos.Where(e => e.blockGameObject == SelectedMapBlock).FirstOrDefault();
                    if(selectedEditorBlockInfo!=null)
                    {
                        GameObject.Destroy(selectedEditorBlockInfo.blockGameObject);
                        editorBlockInfos.Remove(selectedEditorBlockInfo);
                    }
                    // Clearing the displayed block as well keeps Update from looking up a record
                    // that no longer exists.
                    if(LastSelectedMapBlock==SelectedMapBlock)
                    {
                        LastSelectedMapBlock= null;
                    }
                    SelectedMapBlock = null;//取消选中地图块
                }
            }
        }

        // Every color is reset before the highlight below, so only the current
        // LastSelectedMapBlock ends up tinted.
        foreach (var blockInfo in editorBlockInfos)
        {
            blockInfo.blockGameObject.GetComponent<SpriteRenderer>().color = Color.white;//将所有地图块颜色默认设置为白色
        }



        if (LastSelectedMapBlock != null)//存在选中地图块
        {
            var selectededitorBlockInfo = editorBlockInfos.Where(e => e.blockGameObject == LastSelectedMapBlock).FirstOrDefault();//查选中地图块的信息实例
            IDText.text = "ID：" + selectededitorBlockInfo.mapBlockInfo.ID;//ID
            PosText.text = "Pos：" + selectededitorBlockInfo.mapBlockInfo.Pos;//Pos
            IconText.text = "Icon：" + selectededitorBlockInfo.mapBlockInfo.Icon;//Icon
            DepthText.text = "Depth：" + selectededitorBlockInfo.mapBlockInfo.Depth;//Depth
            // NPC and item ids appear as JSON arrays, for example [1001,1002].
            NpcsText.text = "Npcs：" + JsonConvert.SerializeObject(selectededitorBlockInfo.mapBlockInfo.Npcs);//NpcId
            ItemsText.text = "Items：" + JsonConvert.SerializeObject(selectededitorBlockInfo.mapBlockInfo.Items);//ItemId
            IsTransferText.text = "是否传送点：" + selectededitorBlockInfo.mapBlockInfo.IsTransfer;//IsTransfer
            TransferMapIdText.text = "传送地图ID：" + selectededitorBlockInfo.mapBlockInfo.TransferMapDefineId;//传送地图Id
            TransferMapBlockIdText.text = "传送地图块ID：" + selectededitorBlockInfo.mapBlockInfo.TransferMapBlockId;//传送地图块id
            IsGlobalTransfer.isOn= selectededitorBlockInfo.mapBlockInfo.IsGlobalTransfer;//是否全局传送
            LastSelectedMapBlock.GetComponent<SpriteRenderer>().color = new Color(1, 0.5f, 0.5f);//将选中地图块颜色设置为红色
        }


        //调整地图位置
        float vertical = Input.GetAxis("Vertical");
        float horizontal = Input.GetAxis("Horizontal");
        // Axis input scrolls the canvas by up to 10 units per second, scaled by frame time.
        Canvas.position = new Vector3(Canvas.position.x + horizontal * 10f * Time.deltaTime, Canvas.position.y + vertical * 10f * Time.deltaTime, 0f);

        //编辑数据
        foreach (var blockInfo in editorBlockInfos)
        {
            // IDs are recomputed from list positions every frame, so deleting a block renumbers
            // the blocks after it. Removing the second of three blocks, for example, turns the
            // third block's ID from 2 into 1.
            blockInfo.mapBlockInfo.ID = editorBlockInfos.IndexOf(blockInfo);
            // Stores Vector3.ToString output, a parenthesised comma-separated triple, which
            // StringToVector3 parses back on import.
            blockInfo.mapBlockInfo.Pos = blockInfo.blockGameObject.transform.position.ToString();
            blockInfo.mapBlockInfo.Icon = blockInfo.blockGameObject.GetComponent<SpriteRenderer>().sprite.name;
            blockInfo.mapBlockInfo.Depth = blockInfo.blockGameObject.GetComponent<SpriteRenderer>().sortingOrder;
        }
        
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="action">0添加npc，1删除npc，2添加item，3删除item</param>
    public void ButtonOnClick(int action)
    {
        // All four actions edit the last selected block. The two input fields are looked up by
        // scene object name on every call.
        if (LastSelectedMapBlock == null)
        {
            return;
        }
        var selectededitorBlockInfo = editorBlockInfos.Where(e => e.blockGameObject == LastSelectedMapBlock).FirstOrDefault();//查选中地图块的信息实例
        if (selectededitorBlockInfo == null)
        {
            return;
        }

        //输入的npcId
        string npcId = GameObject.Find("NpcInputField").GetComponent<InputField>().text;
        string itemId = GameObject.Find("ItemInputField").GetComponent<InputField>().text;
        // Ids go through int.Parse, so non-numeric text throws. Adding skips an id that is already
        // present, and removing an absent id changes nothing.
        if (action == 0 && !string.IsNullOrEmpty(npcId))//添加
        {
            if (!selectededitorBlockInfo.mapBlockInfo.Npcs.Contains(int.Parse(npcId)))
            {
                selectededitorBlockInfo.mapBlockInfo.Npcs.Add(int.Parse(npcId));
            }
        }
        else if (action == 1 && !string.IsNullOrEmpty(npcId))//删除
        {
            selectededitorBlockInfo.mapBlockInfo.Npcs.Remove(int.Parse(npcId));
        }

        if (action == 2 && !string.IsNullOrEmpty(itemId))//添加
        {
            if (!selectededitorBlockInfo.mapBlockInfo.Items.Contains(int.Parse(itemId)))
            {
                selectededitorBlockInfo.mapBlockInfo.Items.Add(int.Parse(itemId));
            }
        }
        else if (action == 3 && !string.IsNullOrEmpty(itemId))//删除
        {
            selectededitorBlockInfo.mapBlockInfo.Items.Remove(int.Parse(itemId));
        }
    }

    /// <summary>
    /// 导出地图数据
    /// </summary>
    public void OutMapData()
    {
        // Exports only the MapBlockInfo records, in list order, which is also their ID order.
        var data = editorBlockInfos.Select(e => e.mapBlockInfo).ToList();
        GameObject.Find("MapDataInput").GetComponent<InputField>().text = JsonConvert.SerializeObject(data);
    }

    /// <summary>
    /// 导入地图数据
    /// </summary>
    public void InPutMapData()
    {
        string mapDataInputStr = GameObject.Find("MapDataInput").GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(mapDataInputStr))
        {
            return;
        }
        // Read before anything is cleared, so text that is not map JSON keeps the current layout.
        var mapData = JsonConvert.DeserializeObject<List<MapBlockInfo>>(mapDataInputStr);
        // Each parsed record becomes the live MapBlockInfo of its new block, so later edits change
        // these objects directly.
        ClearAllBlock();
        foreach (var block in mapData)
        {
            GameObject blockGameObject = GameObject.Instantiate(MapBlockPrefab);//实例化克隆地图块
            blockGameObject.GetComponent<Map>().OnMouseDownAction = OnMapBlockClick;//克隆地图块点击事件
            // The sprite is matched by name against the palette. When no name matches, the block
            // keeps the prefab's own sprite.
            foreach (var mapSprite in MapBlocks)
            {
                if (mapSprite.name == block.Icon)
                {
                    blockGameObject.GetComponent<SpriteRenderer>().sprite = mapSprite;
                    break;
                }
            }
            // Position and depth come from the record. The ID is reassigned from list order on the
            // next Update.
            blockGameObject.transform.position = StringToVector3(block.Pos);
            blockGameObject.GetComponent<SpriteRenderer>().sortingOrder = block.Depth;
            editorBlockInfos.Add(new EditorBlockInfo() { blockGameObject = blockGameObject, mapBlockInfo = block });
        }
    }

    public void ClearAllBlock()
    {
        // Both selections are reset before destroying, so Update neither drags nor displays a
        // destroyed block.
        SelectedMapBlock = null;//取消选中地图块
        LastSelectedMapBlock = null;
        foreach (var blockInfo in editorBlockInfos)
        {
            GameObject.Destroy(blockInfo.blockGameObject);
        }
        editorBlockInfos.Clear();
    }

    public Vector3 StringToVector3(string str)
    {
        // Parentheses become spaces and the text is split on commas. For example, "(2.06, 0.92,
        // 0.00)" yields " 2.06", " 0.92" and " 0.00 ", which float.Parse accepts with surrounding
        // spaces under the invariant culture. Fewer than three parts makes the indexing throw.
        str = str.Replace("(", " ").Replace(")", " ");
        var ss = str.Split(',');
        return new Vector3(float.Parse(ss[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(ss[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(ss[2], System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Copies both transfer fields into the last selected record. An empty map-id field marks the
    /// block as not a transfer point and zeroes both ids, overriding the block id set first. For
    /// example, map id "5" with an empty block-id field gives IsTransfer true, map 5 and block 0.
    /// </summary>
    public void OnTransferMapIdChange()
    {
        if (LastSelectedMapBlock == null)
        {
            return;
        }
        var selectededitorBlockInfo = editorBlockInfos.Where(e => e.blockGameObject == LastSelectedMapBlock).FirstOrDefault();//查选中地图块的信息实例

        if (!string.IsNullOrEmpty(TransferMapBlockIdInputField.text))
        {
            selectededitorBlockInfo.mapBlockInfo.TransferMapBlockId = int.Parse(TransferMapBlockIdInputField.text);
        }
        else
        {
            selectededitorBlockInfo.mapBlockInfo.TransferMapBlockId = 0;
        }

        if (!string.IsNullOrEmpty(IsTransferInputField.text))
        {
            selectededitorBlockInfo.mapBlockInfo.IsTransfer = true;
            selectededitorBlockInfo.mapBlockInfo.TransferMapDefineId = int.Parse(IsTransferInputField.text);
        }
        else
        {
            selectededitorBlockInfo.mapBlockInfo.IsTransfer = false;
            selectededitorBlockInfo.mapBlockInfo.TransferMapDefineId = 0;
            selectededitorBlockInfo.mapBlockInfo.TransferMapBlockId = 0;
        }


    }
}

/// <summary>
/// 编辑器地图块信息
/// </summary>
public class EditorBlockInfo
{
    /// <summary>
    /// The scene object itself. Every lookup finds a record by comparing this reference with a
    /// selected block.
    /// </summary>
    public GameObject blockGameObject;//地图块
    public MapBlockInfo mapBlockInfo;//地图块信息
}
