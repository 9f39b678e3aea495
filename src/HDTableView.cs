/*
 * Implements a virtualized vertical list on top of ScrollRect. A delegate supplies the row count,
 * each row's height and the cell object for a row, and only rows that overlap the viewport keep a
 * live cell. ReloadData lays rows out end to end in a list of HDTableViewData, and each scroll
 * re-runs the visibility test around the edge rows. Cells that leave the viewport go into a pool
 * keyed by their Identify() string, and cellForIdentify hands them out again. Inserts, deletes and
 * scroll-to-row can be animated by HDTableViewAnimate coroutines that tween a value each frame,
 * and isChange and isAnimating block overlapping edits and drags while these run.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class HDTableView : ScrollRect {
    /// <summary>
    /// Idle cells grouped by identifier; HideCellWithIndex appends to a list here and
    /// cellForIdentify takes from its front.
    /// </summary>
    private Dictionary<string, List<HDTableViewCell>> cellsPool = new Dictionary<string, List<HDTableViewCell>>();
    /// <summary>
    /// Live cells keyed by row index. A row has at most one entry, and a cell that is animating out
    /// is removed from here so visibility checks leave it alone.
    /// </summary>
    private Dictionary<int, HDTableViewCell> cellsActive = new Dictionary<int, HDTableViewCell>();

    /// <summary>
    /// One entry per row in row order; the position in this list is the row index the delegate
    /// sees.
    /// </summary>
    private List<HDTableViewData> cellsData = new List<HDTableViewData>();
    /// <summary>
    /// Rows already removed from cellsData that are still shrinking; UpdateContent and later
    /// inserts and deletes still count them, so layout stays consistent until the shrink ends.
    /// </summary>
    private List<HDTableViewData> cellsDataDelete = new List<HDTableViewData>();

    private HDTableViewDelegate tableViewDelegate;
    /// <summary>
    /// True while ScrollToCellWithIndex tweens the content; it blocks new scroll requests and drag
    /// handling.
    /// </summary>
    private bool isAnimating;

    private static float animationDuration = 0.2f;

    /// <summary>
    /// True while an animated insert or delete runs. Public add and delete calls return at once
    /// while it is set, and the animation callback clears it when done.
    /// </summary>
    private bool isChange;
    /// <summary>
    /// Holds only the most recently started tween; earlier coroutines keep running after it is
    /// replaced.
    /// </summary>
    private HDTableViewAnimate scrollAnimate;

    /// <summary>
    /// Must be called before any other member, because every layout step asks tableViewDelegate;
    /// each call adds another OnValueChange listener.
    /// </summary>
    public void initWithDelegate(HDTableViewDelegate del) {
        this.tableViewDelegate = del;
        onValueChanged.AddListener(OnValueChange);

        ReloadData();
    }

    //刷新整个TableView
    public void ReloadData(bool isReset = false) {
        // Every live cell goes back to the pool first, so the rebuilt layout starts with no active
        // rows.
        this.HideCells();
        this.cellsData.Clear();
        if (isReset) {
            // A y offset of 0 is the top of the list; the x offset is kept.
            this.content.anchoredPosition = new Vector2(this.content.anchoredPosition.x, 0);
        }

        // Rows are stacked in order: heights 40, 60 and 50 give starts 0, 40 and 100, and the
        // content becomes 150 tall.
        int amount = this.tableViewDelegate.numberOfCellsInTableView();
        float start = 0;
        for (int j = 0; j < amount; j++) {
            //获取每个cell的高度
            float height = tableViewDelegate.cellHeightForIndex(j);
            //初始化每个cell的位置数据
            this.cellsData.Add(new HDTableViewData(start, height));
            start += height;
        }

        //更新content的尺寸
        this.UpdateContent();
        //更新每行
        for (int i = 0; i < this.cellsData.Count; ++i) {
            // Only rows that pass the visibility test in CheckIndex get a cell.
            this.CheckIndex(i);
        }
    }
    /// <summary>
    /// Returns the live cell for a row, or null when the row is off screen or out of range.
    /// </summary>
    public  HDTableViewCell CellWithIndex(int index) {
        if (this.cellsActive.ContainsKey(index)) {
            return this.cellsActive[index];
        }
        return null;
    }
    public bool IsChange() {
        return isChange;
    }
    //添加多个cell
    public void AddCellsWithIndexAndRange(int index, int range, bool animation = true) {
        // Rows are inserted one at a time at consecutive indices, so the delegate must already
        // report all the new rows. The hide and the full recheck run once at the end rather than
        // after each insert.
        if (isChange) { return; }
        for (int i = 0; i < range; i++) {
            this.AddCellWithIndex(index + i, animation, false);
        }
        HideCells();
        this.CheckAll();
    }
    //添加某个位置新增的cell
    public void AddCellWithIndex(int index, bool animation = true) {
        if (isChange) { return; }
        this.AddCellWithIndex(index, animation, true);
    }
    /// <summary>
    /// Precondition: 0 &lt;= index &lt;= cellsData.Count, and the delegate already reports the new
    /// row, because its height is read from cellHeightForIndex(index). The new row starts where the
    /// previous row's final layout ends.
    /// </summary>
    private void AddCellWithIndex(int index, bool animation, bool updateNow) {
        //初始化要添加的cell的位置数据
        float start = 0;
        if (index > 0) {
            HDTableViewData lastData = this.cellsData[index - 1];
            start = lastData.startTrue + lastData.heightTrue;
        }

        HDTableViewData data = new HDTableViewData(start, tableViewDelegate.cellHeightForIndex(index));
        this.cellsData.Insert(index, data);

        if (animation) {
            isChange = true;

            //获取变化的cell
            List<HDTableViewData> dataChange = new List<HDTableViewData>();
            // Every row after the insert, and any still-shrinking deleted row below it, has its
            // final start pushed down by the new height at once; the tween moves its drawn start
            // gradually.
            for (int i = index + 1; i < this.cellsData.Count; i++) {
                var tempData = cellsData[i];

                dataChange.Add(tempData);
                tempData.startTrue = tempData.startTrue + data.heightTrue;
            }
            for (int i = 0; i < cellsDataDelete.Count; i++) {
                var tempData = cellsDataDelete[i];
                if (tempData.startTrue > data.startTrue) {
                    dataChange.Add(tempData);
                    tempData.startTrue = tempData.startTrue + data.heightTrue;
                }
            }



            float valueStart = 0;
            float valueEnd = data.heightTrue;
            // The new row is drawn from height 0 and grows to its full height.
            data.height = valueStart;

            scrollAnimate = new HDTableViewAnimate(HDTableView.animationDuration, (float value, bool isDone) => {
                data.height = value;
                // Each tick re-derives the new row's drawn start from the row above it, since that
                // row may itself be moving.
                if (this.cellsData.Contains(data)) {
                    var tempIndex = this.cellsData.IndexOf(data);
                    data.start = 0;
                    if (tempIndex > 0) {
                        var tempData = this.cellsData[tempIndex - 1];
                        data.start = tempData.start + tempData.height;
                    }
                }
                this.CheckData(data);



                // Only the growth since the previous tick is added to the rows below, so the moves
                // sum to the full height: growing through 0, 20 and 60 moves them by 20 and then
                // by 40.
                float tempChange = value - valueStart;
                valueStart = value;
                for (int i = 0; i < dataChange.Count; i++) {
                    var temp = dataChange[i];
                    temp.start += tempChange;
                    this.CheckData(temp);
                }

                UpdateContent();
                if (isDone) {
                    isChange = false;
                }
            }, valueStart, valueEnd);
            StartCoroutine(scrollAnimate.Start());
        } else {
            // Without animation the rows below move down at once.
            this.UpdateCellDataWithIndex(index + 1);
        }

        // Only the single-row public call updates here; the range version does this once after all
        // inserts.
        if (updateNow) {
            //隐藏掉cells
            HideCells();
            //更新content的尺寸
            this.UpdateContent();
            //更新各个cell
            this.CheckAll();
        }
    }
    //删除多个cell
    public void DeleteCellsWithIndexAndRange(int index, int range, System.Action deleteAction, bool animation = true) {
        // Each row is deleted with a null action, which leaves cellsData untouched. The rows are
        // then removed together by repeated RemoveAt at the same index.
        if (isChange) { return; }
        for (int i = 0; i < range; i++) {
            this.DeleteCellWithIndex(index + i, animation, null);
        }
        for (int i = 0; i < range; i++) {
            cellsData.RemoveAt(index);
        }

        HideCells();
        // deleteAction is invoked unconditionally once the rows are gone, so the data source can
        // drop them before CheckAll asks the delegate for cells again.
        deleteAction();
        if (!animation) {
            // Without animation the rows below move up at once.
            this.UpdateCellDataWithIndex(index);
        }
        this.CheckAll();
    }
    public void DeleteCellWithIndex(int index, System.Action deleteAction, bool animation = true) {
        if (isChange) { return; }
        this.DeleteCellWithIndex(index, animation, deleteAction);
    }

    /// <summary>
    /// Only the upper bound of index is checked. With a non-null deleteAction this removes the row
    /// from cellsData itself; with null it leaves removal to the caller.
    /// </summary>
    private void DeleteCellWithIndex(int index, bool animation, System.Action deleteAction) {
        if (this.cellsData.Count <= index) {
            return;
        }
        HDTableViewData data = this.cellsData[index];
        if (animation) {

            isChange = true;
            // The row stays in cellsDataDelete until its shrink finishes, so UpdateContent keeps
            // room for it after it leaves cellsData.
            cellsDataDelete.Add(data);

            // An off-screen row gets a cell built so there is something to shrink. Detaching the
            // cell from cellsActive keeps CheckIndex and HideCells from recycling it
            // mid-animation.
            if (!this.cellsActive.ContainsKey(index)) {
                this.BuildCellWithIndex(index);
            }
            var cell = this.cellsActive[index];
            this.cellsActive.Remove(index);

            float valueStart = data.heightTrue;
            float valueEnd = 0;
            scrollAnimate = new HDTableViewAnimate(HDTableView.animationDuration, (float value, bool isDone) => {
                cell.transform.localScale = Vector3.one;
                cell.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
                cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -data.start);
                data.height = value;
                cell.SetHeight(value);

                if (isDone) {
                    cellsDataDelete.Remove(data);
                    // On the last tick the cell is destroyed rather than pooled.
                    cell.Destroy();
                    isChange = false;
                }
                UpdateContent();
            }, valueStart, valueEnd);
            StartCoroutine(scrollAnimate.Start());


            // Rows below the deleted one have their final start pulled up by its height right
            // away, and the tween below moves their drawn start the same distance.
            if (cellsData.Count > index + 1 || cellsDataDelete.Count > 0) {
                //获取变化的cell
                List<HDTableViewData> dataChange = new List<HDTableViewData>();
                for (int i = index + 1; i < this.cellsData.Count; i++) {
                    var tempData = cellsData[i];

                    dataChange.Add(tempData);
                    tempData.startTrue = tempData.startTrue - data.heightTrue;
                }
                for (int i = 0; i < cellsDataDelete.Count; i++) {
                    var tempData = cellsDataDelete[i];
                    if (tempData.startTrue > data.startTrue) {
                        dataChange.Add(tempData);
                        tempData.startTrue = tempData.startTrue - data.heightTrue;
                    }
                }

                valueStart = data.heightTrue;
                valueEnd = 0;
                float tempValue = valueStart;
                scrollAnimate = new HDTableViewAnimate(HDTableView.animationDuration, (float value, bool isDone) => {
                    // tempValue holds the previous tick's height, so each tick subtracts only the
                    // shrink since then: heights 60, 45 and 0 move rows up by 15 and then by 45.
                    var tempChange = tempValue - value;
                    tempValue = value;
                    for (int i = 0; i < dataChange.Count; i++) {
                        var temp = dataChange[i];
                        temp.start = temp.start - tempChange;
                        this.CheckData(temp);
                    }

                    UpdateContent();
                }, valueStart, valueEnd);
                StartCoroutine(scrollAnimate.Start());
            }
        }

        if (deleteAction != null) {
            // Removing the row before the shrink ends means CheckData ignores it, and only the
            // shrink callback drives its cell.
            this.cellsData.RemoveAt(index);
            HideCells();

            deleteAction();
            if (!animation) {
                // Without animation the following rows are re-stacked from the removed row's index
                // immediately.
                this.UpdateCellDataWithIndex(index);
            }
            this.CheckAll();
        }
    }
    //移动到某个位置
    public enum ScrollToCellType {
        Force,
        Up,
        Down,
    }
    public enum ScrollToCellPositionType {
        Top,
        Mid,
        Bottom,
    }
    /// <summary>
    /// Computes a target content offset for the row, clamps it, and tweens
    /// content.anchoredPosition.y to it over animationDuration.
    /// </summary>
    public void ScrollToCellWithIndex(int index, ScrollToCellType scrollType = ScrollToCellType.Force, ScrollToCellPositionType posType = ScrollToCellPositionType.Top) {
        if (isAnimating) { return; }

        if (index < 0 || cellsData.Count <= index) {
            return;
        }
        HDTableViewData data = this.cellsData[index];

        float toVec = 0;
        switch (posType) {
        case ScrollToCellPositionType.Bottom:
            // Bottom puts the row's end at the viewport's bottom edge, and Mid centres it: a row
            // at 800 with height 100 in a 500-tall viewport gives 800 + 50 - 250 = 600.
            toVec = data.startTrue + data.heightTrue - this.viewport.rect.size.y;
            break;
        case ScrollToCellPositionType.Mid:
            toVec = data.startTrue + data.heightTrue / 2 - this.viewport.rect.size.y / 2;
            break;
        case ScrollToCellPositionType.Top:
            toVec = data.startTrue;
            break;
        default:
            break;
        }

        // The target is kept between 0 and the last scroll offset, which is the list height minus
        // the viewport height; when the list is shorter than the viewport only the lower bound
        // applies.
        toVec = Mathf.Max(0, toVec);
        float maxY = cellsData[cellsData.Count - 1].startTrue + cellsData[cellsData.Count - 1].heightTrue - viewport.rect.size.y;
        if (maxY > 0) {
            toVec = Mathf.Min(maxY, toVec);
        }

        float valueStart = this.content.anchoredPosition.y;
        // Up scrolls only when the target is past the current offset, and Down only when it is
        // before it; Force always scrolls.
        switch (scrollType) {
        case ScrollToCellType.Up:
            if (toVec <= valueStart) {
                return;
            }
            break;
        case ScrollToCellType.Down:
            if (toVec >= valueStart) {
                return;
            }
            break;
        default:
            break;
        }
        float valueEnd = toVec;
        isAnimating = true;
        scrollAnimate = new HDTableViewAnimate(HDTableView.animationDuration, (float value, bool isDone) => {
            this.content.anchoredPosition = new Vector2(content.anchoredPosition.x, value);
            if (isDone) {
                isAnimating = false;
            }
        }, valueStart, valueEnd);
        StartCoroutine(scrollAnimate.Start());
    }



    public void AnimateTest() {
        var fr = 0;
        var to = 1;
        float duration = 1;
        StartCoroutine(new HDTableViewAnimate(duration, (float value, bool isDone) => {
        }, fr, to).Start());
    }
    //从缓存中获取cell

    public HDTableViewCell cellForIdentify(string id) {
        // Hands out the first pooled cell for an id and reactivates it, or returns null when
        // nothing with that id is pooled, leaving creation to the caller.
        if (cellsPool.ContainsKey(id) == false) {
            return null;
        }
        List<HDTableViewCell> list = cellsPool[id];
        if (list.Count <= 0) {
            return null;
        }

        HDTableViewCell cell = list[0];
        list.Remove(cell);//从重用队列中移出
        cell.SetActive(true);
        return cell;
    }

    //监听滚动条滚动消息
    private void OnValueChange(Vector2 vec) {
        // Every change of scroll position re-runs the edge visibility checks.
        this.CheckBorder();
    }

    //刷新当前视野内cell的位置信息
    private void CheckBorder() {
        // Finds the lowest and highest live row indices, then moves each edge. A still-visible
        // edge extends outward while its neighbours are visible. A hidden edge is recycled, and
        // the scan moves inward, recycling the rows it passes, until it finds a visible row.
        int start = -1;
        int end = -1;

        foreach (int index in this.cellsActive.Keys) {
            if (index < start || start == -1) {
                start = index;
            }
            if (index > end || end == -1) {
                end = index;
            }
        }

        if (start != -1) {
            if (CheckIndex(start)) {
                for (int i = start - 1; i >= 0; i--) {
                    if (CheckIndex(i)) {
                        start = i;
                    } else {
                        break;
                    }
                }
            } else {
                for (int i = start + 1; i < cellsData.Count; i++) {
                    if (CheckIndex(i)) {
                        start = i;
                        break;
                    }
                }
            }
        }

        if (end != -1) {
            if (CheckIndex(end)) {
                for (int i = end + 1; i < cellsData.Count; i++) {
                    if (CheckIndex(i)) {
                        end = i;
                    } else {
                        break;
                    }
                }
            } else {
                for (int i = end - 1; i >= 0; i--) {
                    if (CheckIndex(i)) {
                        end = i;
                        break;
                    }
                }
            }
        }

        // With no live cells there is no edge to start from, so every row is tested.
        if (end == -1 && start == -1) {
            CheckAll();
        }
    }

    private void CheckAll() {
        for (int i = 0; i < this.cellsData.Count; ++i) {
            this.CheckIndex(i);
        }
    }

    /// <summary>
    /// Maps a row's data back to its current index, since inserts and deletes shift indices during
    /// animations; data no longer in cellsData returns false.
    /// </summary>
    private bool CheckData(HDTableViewData data) {
        if (!cellsData.Contains(data)) {
            return false;
        }
        int index = cellsData.IndexOf(data);
        return CheckIndex(index);
    }

    /// <summary>
    /// The one place that decides visibility and places a cell: it builds or recycles the row's
    /// cell and, when the row is shown, sizes and positions the cell from the drawn start and
    /// height.
    /// </summary>
    private bool CheckIndex(int index) {
        HDTableViewData data = this.cellsData[index];


        // The content's y offset grows as the list scrolls down, and a row shows when it overlaps
        // offset to offset plus viewport height. At offset 100 with a 500 viewport, a row at 550
        // that is 80 tall shows, but one at 10 that is 80 tall does not, since it ends at 90.
        bool isShow = data.start <= content.anchoredPosition.y + this.viewport.rect.size.y && (data.start + data.height) >= content.anchoredPosition.y;

        if (this.cellsActive.ContainsKey(index)) {
            if (!isShow) {
                this.HideCellWithIndex(index);
            }
        } else {
            if (isShow) {
                this.BuildCellWithIndex(index);

            }
        }



        if (isShow) {
            var cell = this.cellsActive[index];
            cell.transform.localScale = Vector3.one;
            cell.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            cell.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            // A top-centre pivot with anchoredPosition -start places the row's top edge start
            // units below the top of content.
            cell.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            cell.GetComponent<RectTransform>().sizeDelta = new Vector2(cell.GetComponent<RectTransform>().sizeDelta.x, data.height);
            cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -data.start);
            cell.SetHeight(data.height);
        }
        return isShow;

    }

    /// <summary>
    /// Re-stacks rows from index on so each starts where the previous one ends, for both drawn and
    /// final values: if row index-1 starts at 200 with height 50, row index moves to 250.
    /// </summary>
    private void UpdateCellDataWithIndex(int index) {
        for (int i = index; i < this.cellsData.Count; i++) {
            float start = 0;
            float startTrue = 0;
            if (i > 0) {
                HDTableViewData data = this.cellsData[i - 1];
                start = data.start + data.height;
                startTrue = data.startTrue + data.heightTrue;
            }
            this.cellsData[i].start = start;
            this.cellsData[i].startTrue = startTrue;

            this.CheckIndex(i);
        }

        UpdateContent();
    }

    /// <summary>
    /// Content height is the end of the last row as drawn, plus any shrinking deleted row at or
    /// beyond that end, so a deleted last row still has room: a last row ending at 350 plus a
    /// deleted row at 350, now 30 tall, gives 380.
    /// </summary>
    private void UpdateContent() {
        //更新content高度
        float h = 0;
        if (this.cellsData.Count > 0) {
            HDTableViewData lastData = this.cellsData[this.cellsData.Count - 1];
            h += lastData.start + lastData.height;
        }
        float backup = h;
        for (int i = 0; i < cellsDataDelete.Count; i++) {
            if (cellsDataDelete[i].start >= backup) {
                h += cellsDataDelete[i].height;
            }
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, h);
    }

    //隐藏掉cells
    private void HideCells() {
        // Cells are hidden without removing their keys because changing the dictionary while
        // enumerating Keys throws; the dictionary is cleared afterwards.
        foreach (int index in this.cellsActive.Keys) {
            this.HideCellWithIndex(index, false);
        }
        this.cellsActive.Clear();
    }
    //隐藏某个位置的cell
    private void HideCellWithIndex(int index, bool autoRemove = true) {
        // Deactivates the cell and appends it to the pool list for its Identify() string, creating
        // that list on first use.
        if (!this.cellsActive.ContainsKey(index)) {
            return;
        }
        HDTableViewCell cell = this.cellsActive[index];
        cell.SetActive(false);

        string identify = cell.Identify();
        List<HDTableViewCell> list;
        if (this.cellsPool.ContainsKey(identify)) {
            list = this.cellsPool[identify];
        } else {
            list = new List<HDTableViewCell>();
            this.cellsPool.Add(identify, list);
        }
        list.Add(cell);

        if (autoRemove) {
            this.cellsActive.Remove(index);
        }
    }

    //构建cell
    private void BuildCellWithIndex(int index) {
        // Callers check cellsActive first, since Dictionary.Add throws for a row that already has
        // a cell.
        HDTableViewCell cell = this.tableViewDelegate.cellForIndex(index);
        cell.SetActive(true);
        this.cellsActive.Add(index, cell);

        cell.transform.SetParent(this.content.transform);
        // Only z is zeroed here; CheckIndex sets x and y later.
        cell.transform.position = new Vector3(cell.transform.position.x, cell.transform.position.y, 0);
        if (cell.GetComponent<RectTransform>() != null) {
            cell.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(cell.GetComponent<RectTransform>().anchoredPosition3D.x, cell.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
        }
    }
    /// <summary>
    /// Drag events are dropped while a scroll tween runs, so only the tween sets the content
    /// position until it ends.
    /// </summary>
    public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
        if (isAnimating) { return; }
        base.OnBeginDrag(eventData);
    }
    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData) {
        if (isAnimating) { return; }
        base.OnEndDrag(eventData);
    }
    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData) {
        if (isAnimating) { return; }
        base.OnDrag(eventData);
    }
}



/// <summary>
/// Linear tween from fromValue to toValue over duration seconds, advanced one frame at a time by
/// the Start coroutine.
/// </summary>
class HDTableViewAnimate {
    public float duration;
    public float curDuration = 0;

    public float fromValue = 0;
    public float toValue = 1;

    public float value;
    public bool isDone;
    public System.Action<float, bool> callback;
    public HDTableViewAnimate(float dur, System.Action<float, bool> call = null, float fr = 0, float to = 1) {
        fromValue = fr;
        toValue = to;

        duration = dur;
        callback = call;
    }
    /// <summary>
    /// With duration 0.2 going from 0 to 60, 0.05 s elapsed is 0.25 of the way, giving 15. Once
    /// elapsed time reaches duration, the value snaps to toValue and isDone is set.
    /// </summary>
    public float Update(float dt) {
        curDuration += dt;
        if (curDuration >= duration) {
            isDone = true;
            value = toValue;
            return value;
        } else {
            float per = curDuration / duration;
            value = fromValue + (toValue - fromValue) * per;
            return value;
        }
    }
    /// <summary>
    /// Each frame this advances by Time.deltaTime and then calls the callback; the last call
    /// carries isDone true and the loop ends. A zero duration finishes on the first frame.
    /// </summary>
    public IEnumerator Start() {
        while (!isDone) {
            Update(Time.deltaTime);
            if (callback != null) {
                callback(value, isDone);
            }
            yield return null;
        }
    }
}
/// <summary>
/// Layout for one row: start and height are what is drawn now, while startTrue and heightTrue are
/// the values once animations finish. The constructor makes both pairs equal.
/// </summary>
class HDTableViewData {
    public float start;
    public float startTrue;
    public float height;
    public float heightTrue;
    public HDTableViewData(float s, float h) {
        start = s;
        startTrue = s;

        height = h;
        heightTrue = h;
    }
}
