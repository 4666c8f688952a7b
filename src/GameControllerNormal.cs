/*
 * Runs one level of a swipe puzzle that is drawn on two grids, a main board and a simulation
 * board. Each swipe becomes one of four directions and goes to levelInfo.move, which calls back
 * with the cell paths for both boards; the pieces then animate along the matching world positions.
 * The pieces are spawned only after both grid coroutines have reported back through initMan, and
 * isInitComplete stays false until the spawn animation ends, which gates every move, hint and
 * reset. The same class also runs the first-level guide, paid hints, undo, the idle hint nag
 * timer, mode switching and analytics events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class GameControllerNormal : BaseController
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so the last controller to wake is the one other code
	/// sees.
	/// </summary>
	public static GameControllerNormal Instance;

	/// <summary>
	/// Guide progress: step 1 accepts only a Down swipe and step 2 only a Left swipe. Any later
	/// step ignores swipes while the guide object exists.
	/// </summary>
	private int userGuideStep = 1;

	/// <summary>
	/// Raised to sorting order 8 during the classic guide and put back to 0 once guide step 2 is
	/// done.
	/// </summary>
	public Canvas trigger;
	public Grid mainGrid;
	public Grid simulationGrid;

	public Man manMainPrefab;
	public Man manSimulationPrefab;
	public Box boxPrefab;
	public GameObject targetPrefab;
	public GameObject hintParent;
	public Animator hint;
	public Text title;
	public Transform spriteParent;

	public UserGuide userGuidePrefab;

	public Text stepTxt;
	public Animator hintAnim;

	LevelInfo levelInfo;

	Man manMain;
	Man manSimulation;
	Box box;

	GameObject target;

	bool complete = false;

	Vector2 downPos;

	bool inHint;
	/// <summary>
	/// Index into hintDirections, advanced each time the main man finishes a move while a hint is
	/// active.
	/// </summary>
	int hintIndex;
	List<Vector2> hintDirections;

	/// <summary>
	/// Counts grid-init callbacks; pieces are spawned when it reaches 2, one callback for each
	/// grid.
	/// </summary>
	int gridInitCount;

	/// <summary>
	/// Becomes true only when the target's pop animation completes, not when the grids finish
	/// loading.
	/// </summary>
	bool isInitComplete;
	/// <summary>
	/// Allows one swipe per press: set on pointer down and cleared as soon as a swipe is
	/// recognised.
	/// </summary>
	bool validTouch;

	/// <summary>
	/// 用以标志是否可以接收触屏. 引导期间在使用.
	/// </summary>
	bool acceptTouch;

	/// <summary>
	/// World distance between adjacent main-grid cells. It is used as the men's step length and to
	/// offset the guide markers.
	/// </summary>
	[HideInInspector] public float itemDistanceInWorld;

	Timer hintAnimTimer;

	UserGuide userGuide;

	/// <summary>
	/// Going through this setter refreshes stepTxt on every change, including the reset to 0.
	/// </summary>
	private int stepUsed
	{
		get
		{
			return _stepUsed;
		}
		set
		{
			_stepUsed = value;
			stepTxt.text = string.Empty + _stepUsed;
		}
	}

	/// <summary>
	/// Counts moves since the last reset and, unlike stepUsed, is not lowered by stepBack; for
	/// example, five moves and two undos leave stepUsed at 3 but this at 5. It drives the hint nag
	/// timer.
	/// </summary>
	private int _stepTryed;

	private int _stepUsed;

	/// <summary>
	/// Time of the previous click. It is zeroed after a double click so that a third quick click
	/// does not count as another one.
	/// </summary>
	float timeOnClick;

	/// <summary>
	/// Set when a press turned into a swipe, so the click that follows does not count.
	/// </summary>
	bool moved;

	/// <summary>
	/// Saves the current mode as the last one played and subscribes to the mode, pause and
	/// reward-video events; OnDestroy removes exactly these subscriptions.
	/// </summary>
	void Awake()
	{
		Instance = this;
		PrefManager.setLastPlayMode(LevelManager.mode);

		MessageManager.instance.Subscribe(MessageManager.Event.MISSION_MODE_GO, changeGameMode);
		MessageManager.instance.Subscribe(MessageManager.Event.MODE_UNLOCKED, onModeStatusChanged);
		MessageManager.instance.Subscribe(MessageManager.Event.MODE_FREE_TRAIL, onModeStatusChanged);
		MessageManager.instance.Subscribe(MessageManager.Event.PAUSE_HOME, exitToHome);
		MessageManager.instance.Subscribe(MessageManager.Event.PAUSE_LEVEL, exitToLevel);

		AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
	}

	void OnDestroy()
	{
		Instance = null;
		MessageManager.instance.Unsubscribe(MessageManager.Event.MISSION_MODE_GO, changeGameMode);
		MessageManager.instance.Unsubscribe(MessageManager.Event.MODE_UNLOCKED, onModeStatusChanged);
		MessageManager.instance.Unsubscribe(MessageManager.Event.MODE_FREE_TRAIL, onModeStatusChanged);
		MessageManager.instance.Unsubscribe(MessageManager.Event.PAUSE_HOME, exitToHome);
		MessageManager.instance.Unsubscribe(MessageManager.Event.PAUSE_LEVEL, exitToLevel);

		AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;

		// Cancelled so a pending nag callback cannot fire on a destroyed controller.
		if (hintAnimTimer != null)
		{
			hintAnimTimer.Cancel();
		}
	}

	public override void Start()
	{
		// init must run before the checks below, because they read levelInfo.
		base.Start();
		init();
		DialogLogicPopManager.Instance.showDialogOnGame();

		int sectionPos = DataManager.getSectionIndex(LevelManager.mode, LevelManager.section);

		//检测引导状态
		if (sectionPos == 0 && LevelManager.level == 0 && !PrefManager.isUserGuidFinish(LevelManager.mode))
		{
			if (LevelManager.mode == GameMode.CLASSIC)
			{
				trigger.sortingOrder = 8;

				userGuide = Instantiate(userGuidePrefab);
				userGuide.onGuideFinish += onGuideFinish;
			}
			else if (LevelManager.mode == GameMode.SOKOBAN)
			{
				DialogController.instance.ShowDialog(DialogType.guideModeBox, DialogShow.REPLACE_CURRENT);
			}
			else if (LevelManager.mode == GameMode.MIRROR)
			{
				DialogController.instance.ShowDialog(DialogType.guideModeMirror, DialogShow.REPLACE_CURRENT);
			}
			else if (LevelManager.mode == GameMode.GALAXY)
			{
				DialogController.instance.ShowDialog(DialogType.guideModeGalaxy, DialogShow.REPLACE_CURRENT);
			}
		}
		else if (levelInfo.hasHole() && !PrefManager.isUserGuidHoleFinish())
		{
			DialogController.instance.ShowDialog(DialogType.guideHole, DialogShow.REPLACE_CURRENT);
		}

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("Mode", LevelManager.getModeName());
		dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		dict.Add("Level", LevelManager.level + 1);
		dict.Add("State", PrefManager.isModeUnlocked(LevelManager.mode) ? "unlocked" : "privew");
		AnalyticsImp.LogAppEvent("gameplay_levelenter", dict);
	}

	void Update()
	{

	}

	/// <summary>
	/// Rebuilds the board for the current level; it runs from Start and again from reset. Old
	/// pieces are unsubscribed before they are destroyed, and levelInfo is fetched again so that
	/// earlier moves are dropped.
	/// </summary>
	void init()
	{
		acceptTouch = false;

		gridInitCount = 0;
		isInitComplete = false;

		if (manMain != null)
		{
			manMain.onMoveFinish -= onMainManMoveFinish;
			Destroy(manMain.gameObject);
		}
		if (manSimulation != null)
		{
			manSimulation.onMoveFinish -= onSimulationManMoveFinish;
			Destroy(manSimulation.gameObject);
		}
		if (target != null)
		{
			Destroy(target.gameObject);
		}
		if (box != null)
		{
			Destroy(box.gameObject);
		}
		levelInfo = LevelManager.getLevel();
		LevelManager.leastSteps = levelInfo.step;
		title.text = LevelManager.getSection().name + " - " + (LevelManager.level + 1);

		// Both grids load in coroutines and each calls initMan when done, so nothing here may rely
		// on the cells existing yet.
		StartCoroutine(mainGrid.init(levelInfo.vertexsMain, initMan));
		StartCoroutine(simulationGrid.init(levelInfo.vertexsSimulation, initMan));

		// Both grids get the smaller of the two cell widths and spacings, so cells match in size
		// on both boards.
		var itemWidthMin = Mathf.Min(simulationGrid.itemWidth, mainGrid.itemWidth);
		var spacingMin = Mathf.Min(mainGrid.GetComponent<GridLayoutGroup>().spacing.x, simulationGrid.GetComponent<GridLayoutGroup>().spacing.x);

		mainGrid.itemWidth = itemWidthMin;
		simulationGrid.itemWidth = itemWidthMin;

		var spacing = new Vector2(spacingMin, spacingMin);
		mainGrid.GetComponent<GridLayoutGroup>().spacing = spacing;
		simulationGrid.GetComponent<GridLayoutGroup>().spacing = spacing;
	}

	/// <summary>
	/// Spawning waits for the second callback. When a guide is active, touch stays off here and is
	/// turned on only after the pop animation.
	/// </summary>
	void initMan()
	{
		gridInitCount++;
		if (gridInitCount == 2)
		{
			StartCoroutine(realInitMan());

			acceptTouch = true;
			if (userGuide != null)
			{
				acceptTouch = false;
			}
		}
	}

	/// <summary>
	/// Spawns the men, the target and, in Sokoban mode, the box at their start cells at zero scale.
	/// They pop to 1.2x for 0.1s and settle over 0.05s; then the target cell image fades out and
	/// the target pops to 1.3x over 0.2s. itemDistanceInWorld is assigned at the end, before that
	/// last tween completes, so the guide placement in its callback can already use it.
	/// </summary>
	System.Collections.IEnumerator realInitMan()
	{
		Vector3 scaleMain = mainGrid.getItemScale() * Vector3.one;
		Vector3 scaleSimulation = simulationGrid.getItemScale() * Vector3.one;

		hintParent.transform.localScale = scaleMain;

		manMain = Instantiate(manMainPrefab);
		manMain.transform.SetParent(spriteParent);
		manMain.transform.localScale = Vector3.zero;
		manMain.transform.position = mainGrid.getCellByPos(levelInfo.mainStart.position).transform.position;

		manSimulation = Instantiate(manSimulationPrefab);
		manSimulation.transform.localScale = Vector3.zero;
		manSimulation.transform.SetParent(spriteParent);
		manSimulation.transform.position = simulationGrid.getCellByPos(levelInfo.simulationStart.position).transform.position;

		target = Instantiate(targetPrefab);
		target.transform.localScale = Vector3.zero;
		target.transform.SetParent(spriteParent);
		var cellTarget = simulationGrid.getCellByPos(levelInfo.simulationTarget.position);
		target.transform.position = cellTarget.transform.position;

		if (LevelManager.mode == GameMode.SOKOBAN)
		{
			box = Instantiate(boxPrefab);
			box.transform.localScale = Vector3.zero;
			box.transform.SetParent(spriteParent);
			// Sokoban levels are expected to be LevelInfoBox, which carries the box position.
			var data = simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position);
			box.transform.position = data.transform.position;
		}

		manSimulation.onMoveFinish += onSimulationManMoveFinish;
		manMain.onMoveFinish += onMainManMoveFinish;

		//动画
		float bigTime = 0.1f;
		manMain.transform.DOScale(scaleMain * 1.2f, bigTime);
		manSimulation.transform.DOScale(scaleSimulation * 1.2f, bigTime);
		if (box != null)
		{
			box.transform.DOScale(scaleSimulation * 1.2f, bigTime);
		}
		yield return new WaitForSeconds(bigTime);

		float smallTime = 0.05f;
		manMain.transform.DOScale(scaleMain, smallTime);
		manSimulation.transform.DOScale(scaleSimulation, smallTime);
		if (box != null)
		{
			box.transform.DOScale(scaleSimulation, smallTime);
		}
		yield return new WaitForSeconds(smallTime);

		// The target cell's own image fades out so only the target sprite shows on that cell.
		cellTarget.GetComponent<Image>().DOFade(0, 0.2f);

		target.transform.DOScale(scaleSimulation * 1.3f, 0.2f).OnComplete(() =>
		{
			target.transform.DOScale(scaleSimulation, 0.05f);
			isInitComplete = true;

			if (userGuide != null)
			{
				TimerUtil.Schedule(this, 0.1f, () =>
				{
					acceptTouch = true;

					setUserGuideStatus();
					userGuide.showGuide(userGuideStep);
				});
			}
		});

		itemDistanceInWorld = mainGrid.getItemDistanceInWorld();
		manMain.cellDistace = itemDistanceInWorld;
		manSimulation.cellDistace = itemDistanceInWorld;
	}

	/// <summary>
	/// 此方法完成时, 已经加载完毕并初始化完毕盘面, 堕食比位置已经设置完毕.
	/// </summary>
	void setUserGuideStatus()
	{
		var tipPos = manSimulation.transform.position + new Vector3(-1f, -1, 0f) * itemDistanceInWorld;
		var arrawPos = manSimulation.transform.position + Vector3.down * itemDistanceInWorld;

		var clickMangPos = tipPos + Vector3.down * itemDistanceInWorld / 2f;

		var targetPos = target.transform.position + Vector3.down * itemDistanceInWorld / 2f;

		userGuide.setPosition(tipPos, arrawPos, target.transform.position, clickMangPos, targetPos);
		userGuide.setScale(mainGrid.getItemScale() * Vector3.one);
	}

	/// <summary>
	/// The goal is checked only after the simulation man's animation ends, so the win sequence
	/// never cuts a move short.
	/// </summary>
	public void onSimulationManMoveFinish()
	{
		if (levelInfo.isGoal())
		{
			StartCoroutine(oncomplete());
		}
	}

	/// <summary>
	/// The main man's move end drives the next guide prompt or the next hint arrow. The guide takes
	/// priority.
	/// </summary>
	public void onMainManMoveFinish()
	{
		if (userGuide != null)
		{
			userGuide.showGuide(userGuideStep);
		}
		else if (inHint)
		{
			hintIndex++;
			showHintDirection();
		}
	}

	/// <summary>
	/// complete is set first, which blocks swipes, reset and mode changes. In Sokoban the box is
	/// hidden, otherwise the simulation man. The win dialog waits 1.1s for the star animation.
	/// </summary>
	System.Collections.IEnumerator oncomplete()
	{
		SoundManager.Instance.playSound(SoundManager.Sound.finish);
		complete = true;
		hint.gameObject.SetActive(false);
		LevelManager.levelComplete(stepUsed);
		target.GetComponent<Target>().showFinishAnim();

		if (LevelManager.mode == GameMode.SOKOBAN)
		{
			box.gameObject.SetActive(false);
		}
		else
		{
			manSimulation.gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(0.7f + 0.4f); // 0.7 为星星播放上升效果加载完毕时间, 后者为星星全部载入界面时间
		DialogController.instance.ShowDialog(DialogType.win, DialogShow.REPLACE_CURRENT);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Mode", LevelManager.getModeName());
		param.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		param.Add("Level", LevelManager.level + 1);
		param.Add("State", PrefManager.isModeUnlocked(LevelManager.mode) ? "unlocked" : "privew");
		param.Add("Steps", stepUsed);
		param.Add("isHint", inHint ? "yes" : "no");
		AnalyticsImp.LogAppEvent("gameplay_levelcomplete", param);
	}

	/// <summary>
	/// Two clicks within 0.5s toggle the help lines in Galaxy mode. Presses that became swipes are
	/// ignored.
	/// </summary>
	public void onClick()
	{
		if (moved)
		{
			return;
		}

		if (Time.realtimeSinceStartup - timeOnClick <= 0.5f)
		{
			timeOnClick = 0;

			if (LevelManager.mode == GameMode.GALAXY)
			{
				mainGrid.changeGalaxyHelpLineVisibility();
				simulationGrid.changeGalaxyHelpLineVisibility();
			}
		}
		else
		{
			timeOnClick = Time.realtimeSinceStartup;
		}
	}

	public void onPointerDown()
	{
		downPos = Input.mousePosition;
		validTouch = true;
		moved = false;
	}

	/// <summary>
	/// Every gate must pass, and both men must be idle. The pointer has to travel at least 10
	/// pixels; the larger axis then picks the direction, and a tie counts as horizontal. For
	/// example, (12,-12) gives Right, and (3,-15) gives Down.
	/// </summary>
	public void onPointerMove()
	{
		if (!acceptTouch) return;
		if (!validTouch) return;
		if (complete) return;
		if (!isInitComplete) return;
		if (!(manMain.isIdle() && manSimulation.isIdle())) return;

		Vector2 p = Input.mousePosition;
		Vector2 direction = Vector2.zero;
		Vector2 distance = p - downPos;
		if (distance.magnitude < 10) return;

		moved = true;
		validTouch = false;

		if (Mathf.Abs(distance.y) > Mathf.Abs(distance.x))
		{
			if (distance.y > 0)
			{
				direction = Vector2Extention.Up;
			}
			else
			{
				direction = Vector2Extention.Down;
			}
		}
		else
		{
			if (distance.x < 0)
			{
				direction = Vector2Extention.Left;
			}
			else
			{
				direction = Vector2Extention.Right;
			}
		}

		// During a hint only the expected direction moves. validTouch is already cleared, so a
		// wrong swipe uses up the press.
		if (inHint && direction != hintDirections[hintIndex]) return;

		if (userGuide != null)
		{
			if (userGuideStep == 1)
			{
				if (direction != Vector2Extention.Down)
				{
					return;
				}

				userGuide.finishStep();
				userGuideStep++;
			}
			else if (userGuideStep == 2)
			{
				if (direction != Vector2Extention.Left)
				{
					return;
				}

				userGuide.finishStep();
				userGuideStep++;
				trigger.sortingOrder = 0;
			}
			else
			{
				return;
			}
		}

		move(direction);
	}

	/// <summary>
	/// Runs once, when the guide reports it is done. Clearing userGuide lifts the swipe limits and
	/// lets main-man moves advance hints again.
	/// </summary>
	void onGuideFinish()
	{
		userGuide.onGuideFinish -= onGuideFinish;
		userGuide = null;

		PrefManager.setUserGuidFinish(LevelManager.mode);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Mode", LevelManager.getModeName());
		AnalyticsImp.LogAppEvent("gamelplay_guidecomplete", param);
	}

	/// <summary>
	/// A blocked move shakes the main man and costs no step. Otherwise levelInfo.move reports the
	/// main path and then the simulation path as grid positions, which are turned into world
	/// positions for the animations.
	/// </summary>
	void move(Vector2 direction)
	{
		if (hintAnimTimer != null)
		{
			hintAnimTimer.Cancel();
		}

		if (!levelInfo.canMove(direction))
		{
			manMain.shake(direction);
			return;
		}


		stepUsed++;
		_stepTryed++;

		SoundManager.Instance.playSound(SoundManager.Sound.move);

		levelInfo.move(direction, (mainMove) =>
		{
			manMain.recordStatus();

			var simulationMovePos = new List<Vector3>();
			foreach (var v in mainMove)
			{
				simulationMovePos.Add(mainGrid.getCellByPos(v).transform.position);
			}
			manMain.move(simulationMovePos);
		}, (simulationMove) =>
		{
			manSimulation.recordStatus();
			if (box != null)
			{
				box.recordStatus();
			}

			// A null path means the simulation side cannot move, so its man shakes in the
			// direction that levelInfo maps the swipe to.
			if (simulationMove == null)
			{
				//shake动作.
				manSimulation.shake(levelInfo.getSimulationMove(direction));
			}
			else
			{
				var pos = new List<Vector3>();
				foreach (var v in simulationMove)
				{
					pos.Add(simulationGrid.getCellByPos(v).transform.position);
				}

				manSimulation.move(pos);

				// The box is moved to its new cell from levelInfo only when the simulation path
				// has exactly two points.
				if (box != null && pos.Count == 2)
				{
					box.move(simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position).transform.position);
				}
			}
		});

		// Once the tried steps pass the second star threshold and no hint is active, the nag
		// starts after 3s. For example, with a threshold of 8, the ninth move arms it; each new
		// move cancels and may re-arm it.
		if (_stepTryed > LevelManager.getStarStep()[1] && !inHint)
		{
			hintAnimTimer = Timer.Register(3f, showHintAnim);
		}
	}

	/// <summary>
	/// Shakes the hint button and re-arms itself every 6s until a move, reset or destroy cancels
	/// it.
	/// </summary>
	void showHintAnim()
	{
		hintAnim.enabled = true;
		hintAnim.SetTrigger("shake");

		hintAnimTimer = Timer.Register(6f, showHintAnim);
	}

	public void onReloadLevel()
	{
		DialogLogicPopManager.Instance.showDialogOnGame();
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("Mode", LevelManager.getModeName());
		dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		dict.Add("Level", LevelManager.level + 1);
		dict.Add("State", PrefManager.isModeUnlocked(LevelManager.mode) ? "unlocked" : "privew");
		AnalyticsImp.LogAppEvent("gameplay_levelenter", dict);
		// complete is cleared before reset, which otherwise refuses to run on a finished level.
		complete = false;
		reset();
		if (levelInfo.hasHole() && !PrefManager.isUserGuidHoleFinish())
		{
			DialogController.instance.ShowDialog(DialogType.guideHole, DialogShow.REPLACE_CURRENT);
		}
	}

	/// <summary>
	/// 获取提示, 扣除coin
	/// </summary>
	public void onHint()
	{
		// Costs 60 coins; with fewer, the shop opens instead and no hint is given.
		if (!isInitComplete) return;
		if (inHint) return;

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("Mode", LevelManager.getModeName());
		dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		dict.Add("Level", LevelManager.level + 1);
		AnalyticsImp.LogAppEvent("gameplay_hint", dict);

		if (PrefManager.getCoin() < 60)
		{
			DialogController.instance.ShowDialog(DialogType.shop, DialogShow.REPLACE_CURRENT);
		}
		else
		{
			dict = new Dictionary<string, object>();
			dict.Add("Type", CoinDecreaseFrom.hint.ToString());
			dict.Add("Mode", LevelManager.getModeName());
			dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
			dict.Add("Level", LevelManager.level + 1);
			CoinManager.Instance.decreaseCoin(60, dict);

			((MissionHint)MissionCenter.Instance.getMission(MissionType.Hint)).onHint();

			realHint();
		}
	}

	/// <summary>
	/// The solver's null result is handled by resetting the board and trying again after 0.3s.
	/// reset clears inHint, so the retry sets it again.
	/// </summary>
	void realHint()
	{
		inHint = true;

		if (LevelManager.mode == GameMode.SOKOBAN)
		{
			boxHint();
		}
		else
		{
			new Solver1().sovle(this, levelInfo, result =>
			{
				if (result == null)
				{
					reset();
					TimerUtil.Schedule(this, 0.3f, () =>
					{
						realHint();
					});
				}
				else
				{
					hint.gameObject.SetActive(true);
					hintDirections = result;
					hintIndex = 0;
					showHintDirection();
				}
			});
		}
	}

	/// <summary>
	/// Reloads the level and snaps the pieces to their start cells without animation, then plays
	/// the stored answer from the first step.
	/// </summary>
	void boxHint()
	{
		levelInfo = LevelManager.getLevel();

		manMain.transform.position = mainGrid.getCellByPos(levelInfo.mainStart.position).transform.position;
		manSimulation.transform.position = simulationGrid.getCellByPos(levelInfo.simulationStart.position).transform.position;

		box.transform.position = simulationGrid.getCellByPos(((LevelInfoBox)levelInfo).box.position).transform.position;

		hint.gameObject.SetActive(true);

		hintDirections = ((LevelInfoBox)levelInfo).hintAnswer;
		hintIndex = 0;
		showHintDirection();
	}

	public void onPause()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("Mode", LevelManager.getModeName());
		dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		dict.Add("Level", LevelManager.level + 1);
		AnalyticsImp.LogAppEvent("gameplay_more", dict);
	}

	public void onReset()
	{
		if (!isInitComplete) return;
		reset();

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("Mode", LevelManager.getModeName());
		dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
		dict.Add("Level", LevelManager.level + 1);
		AnalyticsImp.LogAppEvent("gameplay_restart", dict);
	}

	/// <summary>
	/// Does nothing before the spawn animation ends or once the level is complete. It clears hint
	/// state and counters, cancels the nag and rebuilds through init.
	/// </summary>
	void reset()
	{
		//完成状态不再恢复为开始状态, 实际开发中发现完成时继续点击reset会造成这种状态.
		if (!isInitComplete) return;
		if (complete) return;

		inHint = false;
		stepUsed = 0;
		_stepTryed = 0;

		if (hintAnimTimer != null)
		{
			hintAnimTimer.Cancel();
		}

		hint.gameObject.SetActive(false);
		init();
	}

	/// <summary>
	/// Undo is not allowed during a hint. levelInfo.stepBack returns null when there is nothing to
	/// undo, and then nothing changes. Only stepUsed goes down, not _stepTryed.
	/// </summary>
	public void stepBack()
	{
		if (inHint)
		{
			return;
		}

		Vector2[] history = levelInfo.stepBack();
		if (history != null)
		{
			manMain.stepBack();
			manSimulation.stepBack();
			if (box != null)
			{
				box.stepBack();
			}

			stepUsed--;

			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("Mode", LevelManager.getModeName());
			dict.Add("Section", DataManager.getSection(LevelManager.mode, LevelManager.section).name);
			dict.Add("Level", LevelManager.level + 1);
			AnalyticsImp.LogAppEvent("gameplay_undo", dict);
		}
	}

	/// <summary>
	/// Marks the main-grid vertex one step from levelInfo.mainStart in the next hinted direction.
	/// Play from time 0 plus Update(0) restarts the shine at once; the marker is hidden when the
	/// list runs out.
	/// </summary>
	void showHintDirection()
	{
		if (hintIndex < hintDirections.Count)
		{
			var direction = hintDirections[hintIndex];
			var pos = levelInfo.mainStart.position + direction;
			hint.transform.position = mainGrid.getCellByPos(levelInfo.getMainVertex(pos).position).transform.position;

			hint.Play("shine", -1, 0);
			hint.Update(0);
		}
		else
		{
			hint.gameObject.SetActive(false);
		}
	}

	public void exitToHome()
	{
		SceneHelper.load(SceneHelper.Scene.Home);
	}

	public void exitToLevel()
	{
		SceneHelper.load(SceneHelper.Scene.Level);
	}

	/// <summary>
	/// Ignored once the level is complete; otherwise it goes through the same checks as a direct
	/// mode switch.
	/// </summary>
	public void onModeStatusChanged(GameMode mode)
	{
		if (complete)
		{
			return;
		}

		changeGameMode(mode);
	}

	/// <summary>
	/// A locked Sokoban mode shows its own description. Any other locked mode without a free try
	/// shows the unlock dialog for it. With no passed levels, the mode's first level loads
	/// directly; otherwise play goes to level selection.
	/// </summary>
	public void changeGameMode(GameMode mode)
	{
		//全部通关后若有输入, 会导致黑屏
		if (complete)
		{
			return;
		}

		if (mode == GameMode.SOKOBAN && !PrefManager.isModeUnlocked(mode))
		{
			DialogController.instance.ShowDialog(DialogType.BoxUnlockDesc, DialogShow.REPLACE_CURRENT);
			return;
		}

		if (!PrefManager.isModeUnlocked(mode) && !PrefManager.isModeFreeTry(mode))
		{
			var dialog = (DialogModeUnlock)DialogController.instance.GetDialog(DialogType.ModeUnlock);
			dialog.mode = mode;
			DialogController.instance.ShowDialog(dialog, DialogShow.REPLACE_CURRENT);
			return;
		}

		LevelManager.mode = mode;
		if (DataManager.getPassedLevelCount(LevelManager.mode) == 0)
		{
			LevelManager.section = DataManager.getSection(LevelManager.mode, 0).id;
			LevelManager.level = 0;
			SceneHelper.load(SceneHelper.getGameScene(LevelManager.mode));
		}
		else
		{
			exitToLevel();
		}
	}

	string getAnalyticsLevelName()
	{
		// For example, mode CLASSIC, section 3 and level 0 give "CLASSIC-3-1"; the level is shown
		// 1-based.
		return LevelManager.mode.ToString() + "-" + LevelManager.section + "-" + (LevelManager.level + 1);
	}

	void onRewardVideoComplete(string from)
	{
		// Only rewards from the free-coin video give 30 coins; other video sources are ignored
		// here.
		if (from == VideoFrom.FREE_COIN.ToString())
		{
			CoinManager.Instance.increaseCoin(30, CoinAddFrom.game_video);
		}
	}
}
