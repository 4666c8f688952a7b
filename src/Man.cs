/*
 * Animates one board piece. move plays a step from path[0] to path[1] with a stretching trail; a
 * third point makes the piece blink, vanish and grow back at path[2]. In galaxy mode, a step
 * longer than 1.5 cells counts as a wrap: the piece slides one cell off its edge while a clone
 * slides in from one cell beyond the far side, each with a fill shader and a light, and the piece
 * then snaps to path[1]. status stays move or shake while a coroutine runs and returns to idle at
 * its end. recordStatus and stepBack keep a stack of positions for undo.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Man : MonoBehaviour
{
    /// <summary>
    /// Invoked at the end of every move, after any hole sequence.
    /// </summary>
    public System.Action onMoveFinish;

    /// <summary>
    /// Direction materials drive the wrap fill effect; right_trail replaces the trail's material
    /// during a wrap.
    /// </summary>
    public Material left, right, down, up, right_trail;
    public GameObject trail;
    public Sprite boxSp;
    public GalaxyLight galaxyLightPrefab;
    public SpriteRenderer floodLight;

    private enum Status
    {
        idle, move, disappear, appear, shake
    }

    private Status status;
    /// <summary>
    /// Scale captured at the start of each move and restored when the piece reappears at path[2].
    /// </summary>
    private Vector3 sacleFactor;      //缩放因子

    [HideInInspector]
    public SpriteRenderer sr;

    /// <summary>
    /// World distance between neighbouring cells; a wrap's offsets and fill amounts are all
    /// measured in this unit, so it must be set before a wrap move.
    /// </summary>
    [HideInInspector]
    public float cellDistace;
    /// <summary>
    /// Clone used for wraps, created on the first wrap, reused after that and hidden between wraps.
    /// </summary>
    [HideInInspector]
    public Man cloneObj;
    [HideInInspector]
    public GalaxyLight galaxyLight;

    /// <summary>
    /// Material the piece shows when it is not wrapping, put back after each wrap.
    /// </summary>
    private Material orgMaterial;
    /// <summary>
    /// Filled by Awake only in galaxy mode; the wrap branch, the only reader, also requires galaxy
    /// mode.
    /// </summary>
    private Dictionary<Vector2, Material> directions = new Dictionary<Vector2, Material>();
    private Dictionary<Vector2, Vector3> directionsToWorld = new Dictionary<Vector2, Vector3>();
    /// <summary>
    /// Seconds per step; the coroutines wait this long for each tween to end.
    /// </summary>
    private float moveTime = 0.1f;
    private float halfWidth;
    /// <summary>
    /// Positions pushed by recordStatus and popped by stepBack, last in, first out.
    /// </summary>
    private List<Vector2> posCache = new List<Vector2>();

    void Awake()
    {
        if (LevelManager.mode == GameMode.GALAXY)
        {
            //初始化prefab
            directions.Add(Vector2Extention.Up, up);
            directions.Add(Vector2Extention.Down, down);
            directions.Add(Vector2Extention.Left, left);
            directions.Add(Vector2Extention.Right, right);
            directionsToWorld.Add(Vector2Extention.Up, Vector3.up);
            directionsToWorld.Add(Vector2Extention.Down, Vector3.down);
            directionsToWorld.Add(Vector2Extention.Left, Vector3.left);
            directionsToWorld.Add(Vector2Extention.Right, Vector3.right);
        }

        // A clone made by Instantiate runs this Awake too, so it sets up its own sr, material and
        // dictionaries.
        sr = GetComponent<SpriteRenderer>();
        orgMaterial = sr.material;
        if (LevelManager.mode == GameMode.SOKOBAN)
        {
            sr.sprite = boxSp;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region public
    //移动
    public void move(List<Vector3> path, float delay = 0, bool hasAudio = true)
    {
        // Null or empty paths are ignored; any other path needs at least two points, since
        // realMove reads path[1].
        if (path == null || path.Count == 0)
        {
            return;
        }
        // Half the sprite's current world width, read on each move so the trail matches the
        // present scale.
        halfWidth = sr.bounds.size.x / 2;
        StartCoroutine(realMove(path, delay, hasAudio));
    }

    //游戏开始后需要自动移动
    private IEnumerator realMove(List<Vector3> path, float delay, bool hasAudio = true)
    {
        yield return new WaitForSeconds(delay);

        // The hole sound goes only with paths that have a third point, which take the reappear
        // sequence at the end.
        if (hasAudio && path.Count >= 3)
        {
            SoundManager.Instance.playSound(SoundManager.Sound.hole);
        }

        //移动过程中播放动画
        sacleFactor = transform.localScale;
        // status becomes move only after the delay, so isIdle still returns true while a delayed
        // move is waiting.
        status = Status.move;
        //移动 1、起始点和方向不同 ;2、移动距离大于1
        if (LevelManager.mode == GameMode.GALAXY && Vector3.Distance(path[0], path[1]) >= cellDistace * 1.5f)
        {
            //当大于2时，就有了四个方向 1、头的方向 2、尾的反方向 3、尾的方向 4、头的反方向
            //当等于2时，只有对角线移动才出现4个方向，直线移动只有2个方向
            //当等于1时，只有零向量，没有方向
            Vector2 dirOrg = getDirection(path[1], path[0]); //尾部的方向
            Vector2 dirOper = dirOrg * -1;                      //尾部反方向
            Vector3 tempOrg = path[0] + directionsToWorld[dirOrg] * cellDistace;      //尾部方向的终点
            Vector3 tempOper = path[1] + directionsToWorld[dirOper] * cellDistace;    //尾部反方向的终点

            //克隆
            if (cloneObj != null)
            {
                // A clone from an earlier wrap is reused; otherwise this piece is copied and
                // placed as a sibling.
                cloneObj.gameObject.SetActive(true);
            }
            else
            {
                cloneObj = Instantiate(gameObject).GetComponent<Man>();
                cloneObj.transform.SetParent(transform.parent);
            }
            // The clone's light starts hidden and grows as the clone enters.
            cloneObj.floodLight.gameObject.transform.localScale = Vector3.zero;
            cloneObj.sr.material = directions[dirOper];
            cloneObj.transform.position = tempOper;
            //反方向移动
            directions[dirOper].SetFloat("_FillAmount", 0f);
            cloneObj.transform.DOMove(path[1], moveTime).OnUpdate(() =>
            {
                // Fill is the share of a cell travelled from tempOper and rises from 0 to 1. The
                // light stays at 0 until halfway, then scales as 2 × fill − 1; fill 0.75 gives
                // 0.5.
                float fillAmount = Vector3.Distance(tempOper, cloneObj.transform.position) / cellDistace;
                directions[dirOper].SetFloat("_FillAmount", fillAmount);
                float lightScale = (fillAmount* 2 - 1);
                if(lightScale <= 0)
                {
                    lightScale = 0;
                }
                cloneObj.floodLight.gameObject.transform.localScale = Vector3.one * lightScale;

            });

            Vector3 lightPosClone = Vector3.Lerp(path[1], tempOper, .5f);
            Vector3 dir_light_clone = Vector3.Normalize(path[1] - tempOper);
            // Vector3.Angle gives 0 to 180, so the sign comes from y: left gives 180, up 90, down
            // −90, right 0.
            float lightAngelFactorClone = dir_light_clone.y > -0.5f ? 1f : -1f;
            float lightAngleClone = Vector3.Angle(Vector3.right, dir_light_clone) * lightAngelFactorClone;
            // Each Man creates its light once and reuses it.
            if (cloneObj.galaxyLight == null)
            {
                cloneObj.galaxyLight = Instantiate(cloneObj.galaxyLightPrefab);
                cloneObj.galaxyLight.transform.SetParent(transform.parent);
            }
            cloneObj.galaxyLight.show(lightPosClone, cloneObj.transform.localScale, lightAngleClone);

            //正向移动
            sr.material = directions[dirOrg];
            directions[dirOrg].SetFloat("_FillAmount", 1f);

            //尾部表现
            trail.SetActive(true);
            // The trail's own material is saved and put back once the wrap trail is hidden.
            Material trailMat = trail.GetComponent<SpriteRenderer>().material;
            trail.GetComponent<SpriteRenderer>().material = right_trail;
            right_trail.SetFloat("_FillAmount", 1f);
            trail.transform.localScale = Vector3.one;
            Vector3 dir = Vector3.Normalize(tempOrg - path[0]);
            float angelFactor = dir.y > -0.5f ? 1f : -1f;
            trail.transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(Vector3.right, dir) * angelFactor);
            trail.transform.position = transform.position + dir * halfWidth;
            Vector3 tempTrailScale = Vector3.one;
            transform.DOMove(tempOrg, moveTime).OnUpdate(() =>
            {
                // Here the fill is the distance still left to tempOrg per cell, falling from 1 to
                // 0, so the piece's light shrinks to 0 by halfway.
                float fillAmount = Vector3.Distance(tempOrg, transform.position) / cellDistace;
                directions[dirOrg].SetFloat("_FillAmount", fillAmount);
                float lightScale = (fillAmount * 2 - 1);
                if (lightScale <= 0)
                {
                    lightScale = 0;
                }
                floodLight.gameObject.transform.localScale = Vector3.one * lightScale;

                // Trail x scale is (travelled + 2h) / 2h and its fill is 2h / (2h + travelled) −
                // 0.1; with h = 0.5 and one unit travelled, the scale is 2 and the fill 0.4.
                float trailFillAmount = Vector3.Distance(path[0], transform.position);
                float fillAmountTrail = 2 * halfWidth / (2 * halfWidth + trailFillAmount)-0.1f;
                right_trail.SetFloat("_FillAmount", fillAmountTrail);
                float scale = (trailFillAmount + 2 * halfWidth) / (2 * halfWidth);
                // The trail stays offset by halfWidth along the direction of travel as the piece
                // moves.
                trail.transform.position = transform.position + dir * halfWidth;
                tempTrailScale = trail.transform.localScale;
                tempTrailScale.x = scale;
                trail.transform.localScale = tempTrailScale;
            });

            Vector3 lightPos = Vector3.Lerp(path[0], tempOrg, .5f);
            Vector3 dir_light = Vector3.Normalize(path[0] - tempOrg);
            float lightAngelFactor = dir_light.y > -0.5f ? 1f : -1f;
            float lightAngle = Vector3.Angle(Vector3.right, dir_light) * lightAngelFactor;
            if (galaxyLight == null)
            {
                galaxyLight = Instantiate(galaxyLightPrefab);
                galaxyLight.transform.SetParent(transform.parent);
            }
            galaxyLight.show(lightPos, transform.localScale, lightAngle);

            yield return new WaitForSeconds(moveTime);

            //移动结束 把尾部隐藏
            DOTween.To(() => {
                return trail.transform.localScale;
            }, (Vector3 scale) =>
            {
                trail.transform.localScale = scale;
                // While the trail shrinks back to scale 1, the fill is recomputed from the current
                // x scale.
                right_trail.SetFloat("_FillAmount", 1f - cellDistace / (2 * halfWidth * scale.x) - 0.1f);
            }, Vector3.one, 0.1f).OnComplete(() =>
             {
                 trail.GetComponent<SpriteRenderer>().material = trailMat;
                 trail.SetActive(false);
             });
            yield return new WaitForSeconds(0.1f);

            // The clone is hidden, and the piece, which ended one cell off the board at tempOrg,
            // is snapped to path[1] with its normal material and full light.
            cloneObj.gameObject.SetActive(false);
            //复原 显示方块
            transform.position = path[1];
            sr.material = orgMaterial;

            floodLight.gameObject.transform.localScale = Vector3.one;
            
        }
        else
        {
            // Plain step: the trail points from path[0] to path[1] and stretches as (travelled +
            // 2h) / 2h, reaching 2 after one unit with h = 0.5.
            trail.SetActive(true);
            trail.transform.localScale = Vector3.one;
            Vector3 dir = Vector3.Normalize(path[1] - path[0]);
            float angelFactor = dir.y > -0.5f ? 1f : -1f;
            trail.transform.localEulerAngles = new Vector3(0, 0, Vector3.Angle(Vector3.right, dir) * angelFactor);
            trail.transform.position = transform.position + dir * halfWidth;
            Vector3 tempTrailScale = Vector3.one;
            Tweener move = transform.DOMove(path[1], moveTime).OnUpdate(() =>
            {
                float scale = (Vector3.Distance(path[0], transform.position) + 2 * halfWidth) / (2 * halfWidth);
                trail.transform.position = transform.position + dir * halfWidth;
                tempTrailScale = trail.transform.localScale;
                tempTrailScale.x = scale;
                trail.transform.localScale = tempTrailScale;
            });
            yield return new WaitForSeconds(moveTime);

            //移动结束 把尾部隐藏
            DOTween.To(() => {
                return trail.transform.localScale;
            }, (Vector3 x) =>
            {
                // The trail eases back to scale 1 over 0.1 s and is hidden when that tween
                // completes.
                trail.transform.localScale = x;
            }, Vector3.one, 0.1f).OnComplete(() =>
             {
                 trail.SetActive(false);
             });
            yield return new WaitForSeconds(0.1f);
        }

        // Hole sequence: two blinks of 0.04 s each, then the piece drops to zero scale, jumps to
        // path[2] and grows back to the scale captured at the start.
        if (path.Count >= 3)
        {
            //让物体发亮
            yield return new WaitForSeconds(0.01f);
            sr.enabled = false;
            yield return new WaitForSeconds(0.04f);
            sr.enabled = true;
            yield return new WaitForSeconds(0.04f);
            sr.enabled = false;
            yield return new WaitForSeconds(0.04f);
            sr.enabled = true;

            transform.localScale = Vector3.zero;
            transform.position = path[2];
            //掉落的动画表现
            transform.DOScale(sacleFactor, 0.15f);
            yield return new WaitForSeconds(0.15f);
        }

        //回归常态
        status = Status.idle;
        // status returns to idle before onMoveFinish, so the callback already sees isIdle as true.
        if (onMoveFinish != null)
        {
            onMoveFinish();
        }
    }

    public bool isIdle()
    {
        // True only while no move or shake coroutine has status set to something else.
        return status == Status.idle;
    }

    //抖动
    public void shake(Vector2 direction)
    {
        StartCoroutine(realShake());
    }

    private IEnumerator realShake()
    {
        // Status is shake for moveTime while the position shakes, then idle again.
        status = Status.shake;
        transform.DOShakePosition(moveTime, (0.1f), (40), 90, false, true);
        yield return new WaitForSeconds(moveTime);
        status = Status.idle;
    }
    #endregion


    #region private

    /// <summary>
    /// Picks the dominant axis of end - start: (3, -1) gives Right and (-1, 2) gives Up. Equal
    /// magnitudes fall to the horizontal branch, so the zero vector gives Right.
    /// </summary>
    private Vector2 getDirection(Vector2 start, Vector2 end)
    {
        Vector2 dir = Vector2.zero;
        Vector2 tempDir = end - start;
        if (Mathf.Abs(tempDir.y) > Mathf.Abs(tempDir.x))
        {
            if (tempDir.y > 0)
            {
                dir = Vector2Extention.Up;
            }
            else
            {
                dir = Vector2Extention.Down;
            }
        }
        else
        {
            if (tempDir.x < 0)
            {
                dir = Vector2Extention.Left;
            }
            else
            {
                dir = Vector2Extention.Right;
            }
        }

        return dir;
    }
    #endregion

    #region for step
    public void recordStatus()
    {
        // Stores the world position as a Vector2, dropping z.
        posCache.Add(transform.position);
    }

    public void stepBack()
    {
        // Pops the newest position; with nothing recorded the index is -1 and the list throws.
        // Assigning the Vector2 sets z to 0.
        Vector2 tempPos = posCache[posCache.Count - 1];
        posCache.RemoveAt(posCache.Count - 1);
        transform.position = tempPos;
    }
    #endregion
}
