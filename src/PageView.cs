/*
 * Paged horizontal carousel built on a ScrollRect. Awake records one normalized scroll position
 * per content child, along with each child's offset, AlphaTree and Animator. Dragging moves the
 * content at twice the finger's speed and limits it to one page either way. On release, the
 * position is projected by drag speed, snapped to the nearest page at most one step away, and
 * eased there in Update. While dragging or easing, onScrollValueChanged shrinks and fades the page
 * being left and brings in its neighbour and title. onPageChanged then commits the page, resets
 * the old one and raises OnPageChanged.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PageView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public GameObject left;
    public GameObject right;

    public GameObject titleAnchor;
    /// <summary>
    /// Needs one Text per content child in the same order, because titles are indexed by page.
    /// </summary>
    public Text[] title;

    /***********private***********/
    private Vector3 titleTop;
    /// <summary>
    /// titleTop comes from titleAnchor and titleDown from the first title, both read in Awake. A
    /// title sits at titleDown when its page is current and at titleTop otherwise.
    /// </summary>
    private Vector3 titleDown;

    /// <summary>
    /// Scales the easing time: with 4, the move in Update finishes after 0.25 seconds.
    /// </summary>
    public float smooting = 4f; //平滑速度
    /// <summary>
    /// Multiplies the release projection in OnEndDrag, so larger values make fast flicks land
    /// further away.
    /// </summary>
    public float sensitivity = 3f; //企图移动多个页的敏感程度

    /// <summary>
    /// Each page's horizontalNormalizedPosition: 0 for the first, 1 for the last, and viewport
    /// width * i / scrollable width in between. For example, a viewport 800 wide with content 3200
    /// wide gives 0, 1/3, 2/3 and 1.
    /// </summary>
    private List<float> posList = new List<float>();
    private int currentPageIndex = -1;
    private List<RectTransform> childRects = new List<RectTransform>();

    /// <summary>
    /// Each child's anchored x at startup: the rest position that the drag effects offset from and
    /// that onPageChanged restores.
    /// </summary>
    private List<float> childOffsets = new List<float>();

    private List<AlphaTree> alphaTrees = new List<AlphaTree>();
    private List<Animator> animators = new List<Animator>();
    //滑动组件  
    private ScrollRect rect;

    /// <summary>
    /// The normalized position that Update eases toward.
    /// </summary>
    private float targethorizontal;
    //ScrollRect是否可移动  
    private bool isDrag = false;
    //当前页码改变事件  
    public Action<int> OnPageChanged;


    /// <summary>
    /// True when no smooth move is running; Update eases only while this is false and no drag is
    /// active.
    /// </summary>
    private bool stopMove = true;
    private float startTime;
    /// <summary>
    /// One page step in normalized units, read as posList[1] - posList[0].
    /// </summary>
    private float itemWidth;
    private int childCount;

    /// <summary>
    /// Scroll position and content x at the start of a drag or smooth move; onScrollValueChanged
    /// uses the content x to hold the outgoing page in place.
    /// </summary>
    private float startDragHorizontal;
    private float startDragContentOffset;
    /// <summary>
    /// Page targeted by the current move; Update copies it into currentPageIndex when easing ends.
    /// </summary>
    private int tempIndex;
    /// <summary>
    /// Page being left during a drag or move; onPageChanged resets its position, scale and alpha.
    /// </summary>
    private int lastIndex;
    private Color tempColor;

    private Tweener leftTween;
    private Tweener rightTween;
    /// <summary>
    /// World-space distance the arrow indicators slide outward during a drag.
    /// </summary>
    private float moveDistance = 2f;

    private Vector3 leftPos;
    private Vector3 rightPos;

    private float dragStartTime;


    void Awake()
    {
        rect = transform.GetComponent<ScrollRect>();
        //滑动内容超出pageView的宽度  
        float width = rect.content.rect.width - GetComponent<RectTransform>().rect.width;
        //指定位置与pageView宽度的百分比  
        float pos;
        //计算指定位置与pageView的百分比 并加入列表  
        posList.Add(0f);
        // The first and last pages are added outside the loop with fixed positions 0 and 1, and
        // the loop fills the pages between. Only the first page's Animator keeps running; the
        // others are paused until their page becomes current. At least two children are needed,
        // since itemWidth reads posList[1].
        childRects.Add(rect.content.GetChild(0) as RectTransform);
        childOffsets.Add(childRects[0].anchoredPosition.x);
        alphaTrees.Add(childRects[0].GetComponent<AlphaTree>());
        animators.Add(childRects[0].GetComponent<Animator>());

        childCount = rect.content.transform.childCount;
        for (int i = 1; i < childCount - 1; i++)
        {
            pos = GetComponent<RectTransform>().rect.width * i / width;
            posList.Add(pos);
            childRects.Add(rect.content.GetChild(i) as RectTransform);
            childOffsets.Add(childRects[i].anchoredPosition.x);
            alphaTrees.Add(childRects[i].GetComponent<AlphaTree>());
            animators.Add(childRects[i].GetComponent<Animator>());
            if (animators[i] != null)
            {
                animators[i].speed = 0;
            }
        }

        posList.Add(1f);
        childRects.Add(rect.content.GetChild(childCount - 1) as RectTransform);
        childOffsets.Add(childRects[childCount - 1].anchoredPosition.x);
        alphaTrees.Add(childRects[childCount - 1].GetComponent<AlphaTree>());
        animators.Add(childRects[childCount - 1].GetComponent<Animator>());
        if (animators[childCount - 1] != null)
        {
            animators[childCount - 1].speed = 0;
        }
        
        currentPageIndex = 0;
        tempIndex = 0;
        
        titleTop = titleAnchor.transform.position;
        titleDown = title[0].transform.position;

        leftPos = left.transform.position;
        rightPos = right.transform.position;
        
        itemWidth = posList[1] - posList[0];
        // Registered last, so onScrollValueChanged only ever runs with every list filled.
        rect.onValueChanged.AddListener(onScrollValueChanged);
    }

    private void onScrollValueChanged(Vector2 value)
    {
        // Animates only during a drag or smooth move; a pageTo jump made while idle leaves these
        // effects alone.
        if (isDrag || !stopMove)
        {
            // Subtracting the content's movement since the start keeps the outgoing page at the
            // same place in the viewport while the content scrolls, so it shrinks in place instead
            // of sliding away.
            childRects[lastIndex].anchoredPosition = new Vector2(childOffsets[lastIndex] + startDragContentOffset - rect.content.anchoredPosition.x, childRects[lastIndex].anchoredPosition.y);
            // scale is 1 at the outgoing page's position and falls to 0 one page step away. For
            // example, with itemWidth 1/3, page 1 at 1/3 and value.x 0.5, scale is 0.5, page alpha
            // is 0.25 and title alpha is 0.05.
            float scale = 1 - Mathf.Abs(value.x - posList[lastIndex]) / itemWidth;
            childRects[lastIndex].localScale = Vector3.one * scale;
            alphaTrees[lastIndex].setAlpha(scale * scale);
            tempColor = title[lastIndex].color;
            tempColor.a = scale * scale - 0.2f;
            title[lastIndex].color = tempColor;
            title[lastIndex].transform.position = Vector3.Lerp(titleDown, titleTop, 1 - scale);
            
            // neg is the progress toward the neighbour. The neighbour on the side being scrolled
            // toward starts 280 units from its rest x, shifted toward the outgoing page, at scale
            // 1.2, and reaches its rest x and scale 1 as neg reaches 1. For example, neg 0.25
            // gives a shift of 210, scale 1.15 and alpha 0.5.
            float offset = 280f;
            float neg = 1 - scale;
            float sign = 1f;
            int target = -1;
            if (value.x < posList[lastIndex])
            {
                target = lastIndex - 1;
            }
            else if(value.x > posList[lastIndex])
            {
                target = lastIndex + 1;
                sign = -1f;
            }

            // The first and last pages have no neighbour on their outer side, and when value.x
            // sits exactly on the page no neighbour is touched.
            if (target >= 0 && target < childCount)
            {
                childRects[target].anchoredPosition = new Vector2(childOffsets[target] + (neg * (-1f * offset) + offset) * sign, childRects[target].anchoredPosition.y);
                childRects[target].localScale = Vector3.one * (neg * -0.2f + 1.2f);
                alphaTrees[target].setAlpha(Mathf.Sqrt(neg));
                tempColor = title[target].color;
                tempColor.a = Mathf.Sqrt(neg);
                title[target].color = tempColor;
                title[target].transform.position = Vector3.Lerp(titleTop, titleDown, neg);
            }
        }
    }

    private void Update()
    {
        if (!isDrag && !stopMove)
        {
            // t grows with elapsed time. Each frame lerps the current position toward the target
            // by the fraction t, and once t reaches 1 the lerp lands exactly on the target, which
            // happens after 1/smooting seconds.
            startTime += Time.deltaTime;
            float t = startTime * smooting;
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, t);

            if (t >= 1)
            {
                // Only here does a smooth move or drag commit tempIndex; until then
                // currentPageIndex still names the old page.
                stopMove = true;
                currentPageIndex = tempIndex;
                onPageChanged();
            }
        }
    }

    /// <summary>
    /// Finishes a page change. It resumes the new page's Animator, shows each arrow only where
    /// there is a page to move to, resets the old page's position, scale and alpha, and places
    /// every title at its final position and alpha.
    /// </summary>
    private void onPageChanged()
    {
        if (animators[currentPageIndex] != null)
        {
            animators[currentPageIndex].speed = 1;
        }
        // lastIndex equals currentPageIndex when a drag snaps back to the same page, so no event
        // is raised then.
        if (OnPageChanged != null && lastIndex != currentPageIndex)
        {
            OnPageChanged(currentPageIndex);
        }

        left.SetActive(currentPageIndex != 0);
        right.SetActive(currentPageIndex != childCount - 1);
        childRects[lastIndex].anchoredPosition = new Vector2(childOffsets[lastIndex], childRects[lastIndex].anchoredPosition.y);
        childRects[lastIndex].localScale = Vector3.one;
        alphaTrees[lastIndex].setAlpha(1f);

        for (int i = 0; i < childCount; i++)
        {
            tempColor = title[i].color;
            tempColor.a = i == currentPageIndex ? 1 : 0;
            title[i].color = tempColor;
            title[i].transform.position = i == currentPageIndex ? titleDown : titleTop;
        }
    }

    /// <summary>  
    /// 翻到第几页  
    /// </summary>  
    /// <param name="index"></param> 
    public void pageTo(int index)
    {
        // Jumps without animation. The value change this causes is ignored by onScrollValueChanged
        // while idle, so onPageChanged is called here directly.
        if (index >= 0 && index < posList.Count)
        {
            if (animators[currentPageIndex] != null)
            {
                animators[currentPageIndex].speed = 0;
            }
            rect.horizontalNormalizedPosition = posList[index];
            targethorizontal = posList[index];
            lastIndex = currentPageIndex;
            currentPageIndex = index;
            tempIndex = index;
            onPageChanged();
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    /// <summary>  
    /// 平滑翻页  
    /// </summary>  
    /// <param name="index"></param>  
    public void smoothPageTo(int index)
    {
        // Does nothing for the current page. Otherwise it records start values the same way
        // OnBeginDrag does, so onScrollValueChanged animates the move and Update commits it when
        // the move ends.
        if (index == currentPageIndex)
        {
            return;
        }

        if (index >= 0 && index < posList.Count)
        {
            stopMove = false;
            startTime = 0f;
            targethorizontal = posList[index];
            tempIndex = index;

            if (animators[currentPageIndex] != null)
            {
                animators[currentPageIndex].speed = 0;
            }

            lastIndex = currentPageIndex;

            startDragHorizontal = rect.horizontalNormalizedPosition;

            startDragContentOffset = rect.content.anchoredPosition.x;
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    /// <summary>  
    /// 翻到下一页  
    /// </summary>  
    public void pageToNext()
    {
        // Past the last page, the range check in smoothPageTo logs a warning and nothing moves.
        smoothPageTo(currentPageIndex + 1);
    }

    /// <summary>  
    /// 翻到上一页  
    /// </summary>  
    public void pageToPrev()
    {
        smoothPageTo(currentPageIndex - 1);
    }

    //拖拽开始  

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Setting isDrag also stops any easing in Update. The arrows are returned to their rest
        // positions and then slide outward by moveDistance over 0.5 seconds; any running tweens
        // are killed first so two tweens never compete for the same arrow.
        isDrag = true;
        lastIndex = currentPageIndex;

        startDragHorizontal = rect.horizontalNormalizedPosition;

        startDragContentOffset = rect.content.anchoredPosition.x;

        dragStartTime = Time.realtimeSinceStartup;

        leftTween?.Kill();
        left.transform.transform.position = leftPos;
        leftTween = left.transform.DOMoveX(left.transform.position.x - moveDistance, 0.5f);
        rightTween?.Kill();
        right.transform.transform.position = rightPos;
        rightTween = right.transform.DOMoveX(right.transform.position.x + moveDistance, 0.5f);
        
        if (animators[currentPageIndex] != null)
        {
            animators[currentPageIndex].speed = 0;
        }
    }

    //拖拽中  
    public void OnDrag(PointerEventData eventData)
    {
        // Limits the drag to one page step either side of the start, within 0 to 1.
        float min = (startDragHorizontal - itemWidth) > 0 ? (startDragHorizontal - itemWidth) : 0;
        float max = (startDragHorizontal +itemWidth) > 1 ? 1 : (startDragHorizontal + itemWidth);
        
        // ScrollRect has already applied the pointer movement, and doubling the offset from the
        // start moves the content twice as fast as the finger. For example, with start 1/3,
        // itemWidth 1/3 and ScrollRect at 0.38, the new position is about 0.43, inside the 0 to
        // 2/3 limit.
        float xMove = rect.horizontalNormalizedPosition - startDragHorizontal;
        rect.horizontalNormalizedPosition = startDragHorizontal + 2 * xMove;
        rect.horizontalNormalizedPosition = Mathf.Clamp(rect.horizontalNormalizedPosition, min, max);

    }

    //拖拽结束  
    public void OnEndDrag(PointerEventData eventData)
    {
        float useTime = Time.realtimeSinceStartup - dragStartTime;
        float xPos = rect.horizontalNormalizedPosition;
        // k is the drag speed in normalized units per second, and the overshoot is displacement *
        // |k * sensitivity|. For example, moving 0.1 in 0.2 seconds gives k 0.5, and with
        // sensitivity 3 that adds 0.15, projecting to start + 0.25.
        float k = (xPos - startDragHorizontal) / useTime;

        xPos += (xPos - startDragHorizontal) * Math.Abs(k * sensitivity);

        xPos = xPos < 1 ? xPos : 1;
        xPos = xPos > 0 ? xPos : 0;

        // Picks the page nearest the projected position; on a tie, the lower index wins.
        int index = 0;
        float offset = Mathf.Abs(posList[index] - xPos);
        //获取最近的page位置  
        for (int i = 1; i < posList.Count; i++)
        {
            float temp = Mathf.Abs(posList[i] - xPos);
            if (temp < offset)
            {
                index = i;
                offset = temp;
            }
        }

        // Limits the result to one page from the current one, so a flick never skips pages.
        if (index - currentPageIndex > 1)
        {
            index = currentPageIndex + 1;
        }
        else if (currentPageIndex - index > 1)
        {
            index = currentPageIndex - 1;
        }

        tempIndex = index;
        
        targethorizontal = posList[index];
        isDrag = false;
        startTime = 0f;
        stopMove = false;

        // The arrows are set for the target page right away, then tween back in from the outward
        // position to rest.
        left.SetActive(tempIndex != 0);
        right.SetActive(tempIndex != childCount - 1);
        
        leftTween?.Kill();
        left.transform.transform.position = leftPos - new Vector3(moveDistance, 0, 0);
        leftTween = left.transform.DOMoveX(leftPos.x, 0.5f);
        rightTween?.Kill();
        right.transform.transform.position = rightPos + new Vector3(moveDistance, 0, 0);
        rightTween = right.transform.DOMoveX(rightPos.x, 0.5f);
    }
}
