/*
 * Runs one round of a tapping game on a Unity UI canvas. Awake publishes the single instance and
 * picks the knife, and Start wires the round's rules as UniRx subscriptions tied to this
 * component's lifetime. Board clicks arrive through the miss subject, touches on the hand through
 * Play.Hand.hit, and zone hits through Play.FingersZone.hit. Each is converted from screen pixels
 * to PerentTransform units by MathPosition and then changes score, health, effects and sound. The
 * static state property drives Time.timeScale, and a wasted state opens the ad popup, whose result
 * either restores the round or calls GameOver.
 */
using System;
using DG.Tweening;
using GlobalStats;
using Rx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Vibration;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace zaldefen
{
    /// <summary>
    /// основной класс управляющий игрой
    /// </summary>
    public class Game : MonoBehaviour
    {
        // доступные типы рук
        [SerializeField] private Play.HandSet[] handSets;
        // Настройки
        [SerializeField] private Play.Settings settings;
        [Header("UI")]
        [SerializeField] private GameObject rxPopup;
        [SerializeField] private GameObject settingsPopup;
        [Header("Objects")]
        [SerializeField] private RectTransform handParent;
        [SerializeField] private RectTransform drillRect;
        [SerializeField] private Image boardClickable;
        [Header("Review")]
        public Image enterImage;
        /// <summary>
        /// Canvas area that every effect is placed in; its rect size is the target scale of
        /// MathPosition.
        /// </summary>
        public RectTransform PerentTransform;
        /// <summary>
        /// Instrument rect set in the Inspector; Start may replace it with the hammer, clutch,
        /// scissor, screwdriver or drill rect below.
        /// </summary>
        public RectTransform InstrumentRect;
        public RectTransform HammeRectTransform;
        public RectTransform cluchRect;
        public RectTransform screwD;
        public RectTransform scissor;
        /// <summary>
        /// Parent for the floating score labels made by FlyScore from the badText and goodText
        /// prefabs.
        /// </summary>
        public RectTransform textFlyNoda;
        public GameObject badText;
        public GameObject goodText;
        public Text thisGameScores;
        public Text healthText;
        public knifeClass ActualKnife;
        /// <summary>
        /// Set in Awake and read by the static Health and Score properties, so those need a Game to
        /// have run Awake first.
        /// </summary>
        public static Game instance;
        public GameObject GameOverGameObject;
        public Text EndScore;
        /// <summary>
        /// The starting 3 is replaced in Start by GlobalObserver.inst.healthLimit, and reaching 0
        /// moves state to HealthWasted.
        /// </summary>
        public readonly UniRx.IntReactiveProperty health = new UniRx.IntReactiveProperty(3);
        /// <summary>
        /// Round score, copied into GlobalObserver.inst.Scores by AddScore and WTFWithScore;
        /// WTFWithScore never takes it below 0.
        /// </summary>
        public readonly UniRx.IntReactiveProperty score = new UniRx.IntReactiveProperty(0);

        public static int Health
        {
            get => instance.health.Value;
            set => instance.health.Value = value;
        }
        public static int Score
        {
            get => instance.score.Value;
            set => instance.score.Value = value;
        }
        private SoundController soundController;
        /// <summary>
        /// Static, so it keeps its value across scene loads; Awake resets it to false, and true
        /// starts the looping hand swing set up in Start.
        /// </summary>
        public static readonly UniRx.BoolReactiveProperty move = new UniRx.BoolReactiveProperty(false);
        public static readonly UniRx.BoolReactiveProperty timer = new UniRx.BoolReactiveProperty(false);
        /// <summary>
        /// Fed by pointer-down events on boardClickable; each event costs 3 or 4 points.
        /// </summary>
        private static readonly UniRx.Subject<PointerEventData> miss = new UniRx.Subject<PointerEventData>();
        /// <summary>
        /// Fires at the moment the instrument reaches the touch point in the startTween animation.
        /// </summary>
        public static readonly UniRx.Subject<Unit> hit = new UniRx.Subject<Unit>();
        /// <summary>
        /// Fires after the instrument has moved back out of view, ending one strike.
        /// </summary>
        public static readonly UniRx.Subject<Unit> sequenceComplete = new UniRx.Subject<Unit>();
        /// <summary>
        /// Static and shared across scenes; together with difficult it picks the hand prefab, and
        /// each change swaps the hand in place.
        /// </summary>
        public static readonly UniRx.ReactiveProperty<Play.HandType> selectedHand = new UniRx.ReactiveProperty<Play.HandType>(Play.HandType.WomenTatoo);
        public static readonly UniRx.ReactiveProperty<Play.Difficult> difficult = new UniRx.ReactiveProperty<Play.Difficult>(Play.Difficult.Easy);
        public static readonly UniRx.ReactiveProperty<State> state = new UniRx.ReactiveProperty<State>(State.Start);
        /// <summary>
        /// Current hand instance; a new prefab replaces it rather than reusing it.
        /// </summary>
        public GameObject hand;

        private void Awake()
        {
            instance = this;
            // bearNumber indexes the knife list here, and in Start it also selects the instrument
            // rect and its strike animation.
            ActualKnife = objectSever.Instance.KnifesList[GlobalObserver.inst.bearNumber];
            timer.Value = false;
            move.Value = false;
        }

        private void Start()
        {
            // Held outside the subscription so that a later false can kill the sequence an earlier
            // true started.
            Tween moveSeq = null;

            move.Subscribe(isMove =>
            {
                if (isMove)
                {
                    // One loop swings the hand to x = -140 tilted by -moveAngel, back to 0, to x =
                    // 140 tilted by moveAngel and back again, each leg taking moveDuration;
                    // SetLoops(-1) repeats it until it is killed.
                    moveSeq = DOTween.Sequence().Append(handParent.DOLocalMoveX(-140, settings.moveDuration)
                                .SetEase(Ease.OutCubic))
                            .Join(handParent.DOLocalRotate(-Vector3.forward * settings.moveAngel, settings.moveDuration)
                                .SetEase(Ease.OutCubic))
                            .Append(handParent.DOLocalMoveX(0, settings.moveDuration)
                                .SetEase(Ease.InOutSine))
                            .Join(handParent.DOLocalRotate(Vector3.zero, settings.moveDuration)
                                .SetEase(Ease.InOutSine))
                            .Append(handParent.DOLocalMoveX(140, settings.moveDuration)
                                .SetEase(Ease.OutCubic))
                            .Join(handParent.DOLocalRotate(Vector3.forward * settings.moveAngel, settings.moveDuration)
                                .SetEase(Ease.OutCubic))
                            .Append(handParent.DOLocalMoveX(0, settings.moveDuration)
                                .SetEase(Ease.InOutSine))
                            .Join(handParent.DOLocalRotate(Vector3.zero, settings.moveDuration).SetEase(Ease.InOutSine))
                            .OnKill(() =>
                            {
                                // вернуть руку
                                handParent.DOLocalMoveX(0, settings.moveDuration / 2).SetEase(Ease.InOutSine);
                            })
                            .SetLoops(-1);
                }
                else
                {
                    // Killing the sequence fires its OnKill, which eases the hand back to x = 0
                    // over half a moveDuration.
                    moveSeq?.Kill();
                }
            }).AddTo(this);

            // передать клик в маиссед
            boardClickable.OnPointerDownAsObservable().Subscribe(miss.OnNext).AddTo(this);
            // на событие обьеденения полей
            selectedHand
                .DistinctUntilChanged()
                .CombineLatest(difficult.DistinctUntilChanged(), (h, d) => new {h, d})
                .SelectMany(a =>
                {
                    // CombineLatest emits as soon as both properties have pushed their current
                    // values on subscribe, and again whenever either changes. The first handSet
                    // matching both hand type and difficulty supplies the prefab; with no match
                    // nothing is emitted and the current hand stays.
                    return
                        handSets
                            .ToObservable()
                            .Where(hs => hs.handType == a.h && hs.diff == a.d)
                            .Take(1) // элемент именно последовательности нужного типа
                            .Select(hs => hs.prefab);
                })
                .Subscribe(prefab =>
                {
                    // The first prefab builds the hand and starts the zone sequence with Next.
                    if (hand == null)
                    {
                        hand = Instantiate(prefab, handParent);
                        hand.GetComponentInChildren<Play.Hand>().InitBandages();
                        Play.FingersZone.Next();
                    }
                    else
                    {
                        // On a swap, the new hand copies the active state of every finger under
                        // Hand/Parts, matched by zone and finger names, so progress on the old
                        // hand carries over. The old hand is destroyed only after the copy, and
                        // the zone in progress is replayed instead of advanced.
                        hand.SetActive(false);
                        GameObject newHand = Instantiate(prefab, handParent);
                        newHand.GetComponentInChildren<Play.Hand>().InitBandages();
                        foreach (Transform zone in hand.Child("Hand").Child("Parts").transform)
                        {
                            foreach (Transform finger in zone)
                            {
                                newHand.Child("Hand").Child("Parts").Child(zone.gameObject.name).Child(finger.gameObject.name).SetActive(finger.gameObject.activeSelf);
                            }
                        }
                        Destroy(hand);
                        hand = newHand;
                        Play.FingersZone.ReplayLastZone();
                    }
                }).AddTo(this);

            soundController = SoundController.Instance;
            // The music keeps playing through a restart: PlayNotPlaying does not start it again.
            soundController.PlayNotPlaying("game_loop", true);
            // глобальный контроллер з музоном
            Play.Hand.hit.Subscribe(e=>
            {
                // Touching the hand maps the pointer to canvas units so RemoveScores can pick a
                // penalty band from y; it also costs one health.
                var xPos = MathPosition(Screen.width, e.position.x, PerentTransform.rect.width);
                var yPos = MathPosition(Screen.height, e.position.y, PerentTransform.rect.height);
                soundController.Play("fail");
                // Vibration is skipped when the player has muted it.
                if (!SoundAndVibroControl.Instance.muteVibro)
                {
                    VibrateLib.Vibrate(100);
                }
                RemoveScores(xPos, yPos);
            }).AddTo(this);
            miss.Subscribe(e =>
            {
                var xPos = MathPosition(Screen.width, e.position.x, PerentTransform.rect.width);
                var yPos = MathPosition(Screen.height, e.position.y, PerentTransform.rect.height);
                
                soundController.Play("miss");
                ActualKnife.Play_random_hit_snd();
                BeatBoard(xPos, yPos);
                // Random.Range with int bounds excludes the maximum, so a miss costs 3 or 4
                // points.
                var score = UnityEngine.Random.Range(3, 5);
                WTFWithScore(score);
                FlyScore(badText, "-" + score, xPos, yPos);
            }).AddTo(this);
            // при срабатывании зоны
            Play.FingersZone.hit.Subscribe(zh =>
            {
                // Zone hits carry their own coordinates; AddScore recomputes the same canvas
                // position to score the hit.
                var xPos = MathPosition(Screen.width, zh.coor.x, PerentTransform.rect.width);
                var yPos = MathPosition(Screen.height, zh.coor.y, PerentTransform.rect.height);
                AddScore(zh);
                BeatBoard(xPos, yPos);
                ActualKnife.Play_random_hit_snd();
            }).AddTo(this);
            
            // These handlers read InstrumentRect when the event fires, so they animate the rect
            // chosen further down in Start, not the one assigned in the Inspector.
            Play.CatchEvent.startTween.Subscribe(coor =>
            {
                ActualKnife.Drill();
                // The touch point comes from Input.mousePosition, not from coor.
                var xPos = MathPosition(Screen.width, Input.mousePosition.x, PerentTransform.rect.width);
                var yPos = MathPosition(Screen.height, Input.mousePosition.y, PerentTransform.rect.height);
                if (GlobalObserver.inst.bearNumber != 2)
                {
                    // Other instruments start 10% of the parent height above its top edge and drop
                    // to the touch y in 0.2 s, with hit firing on arrival. They then rise back in
                    // 0.2 s, and sequenceComplete fires. With a parent 1920 high, the rest height
                    // is 2112.
                    InstrumentRect.localPosition = new Vector3(xPos,
                        PerentTransform.rect.height + PerentTransform.rect.height / 10);
                    var speedHit = 0.2f;
                    DOTween.Sequence().Append(DOTween.Sequence().Append(InstrumentRect.DOLocalMoveY(yPos, speedHit).OnComplete(() =>
                    {
                        hit.OnNext(Unit.Default);
                    })).Append(InstrumentRect.DOLocalMoveY(PerentTransform.rect.height + PerentTransform.rect.height / 10, 0.2f)))
                        .OnComplete(()=>
                        {
                            sequenceComplete.OnNext(Unit.Default);
                        });
                }
                else if (GlobalObserver.inst.bearNumber == 2)
                {
                    // The hammer waits beyond the right edge and jumps to the touch x offset by
                    // its own height. It swings to -90 degrees in 0.1 s, with hit firing there,
                    // snaps to -110 and slides back out over 0.2 s before sequenceComplete.
                    InstrumentRect.localPosition = new Vector3(PerentTransform.rect.width + InstrumentRect.rect.height + 100, yPos);
                    var speedHit = 0.1f;
                    DOTween.Sequence().Append(DOTween.Sequence().Append(InstrumentRect.DOLocalMoveX(xPos+InstrumentRect.rect.height, 0))
                        .Append(InstrumentRect.DOLocalRotate(new Vector3(0,0,-90), speedHit).OnComplete(() =>
                        {
                            hit.OnNext(Unit.Default);
                        }))
                        .Append(InstrumentRect.DOLocalRotate(new Vector3(0,0,-110), 0)))
                        .Append(InstrumentRect.DOLocalMoveX(PerentTransform.rect.width + InstrumentRect.rect.height+100, 0.2f))
                        .OnComplete(()=>
                        {
                            sequenceComplete.OnNext(Unit.Default);
                        });
                }
            }).AddTo(this);
            // Picks the instrument rect for the chosen knife. The near-zero tweens park hammer and
            // clutch to the right of the parent, while the others rest above it like the default.
            if(GlobalObserver.inst.bearNumber == 2)
            {
                InstrumentRect = HammeRectTransform;
                InstrumentRect.DOLocalMoveX(PerentTransform.rect.width + (InstrumentRect.rect.height) + 100, 0.001f);
            }
            else if (GlobalObserver.inst.bearNumber == 6)
            {
                InstrumentRect = cluchRect;
                InstrumentRect.DOLocalMoveX(PerentTransform.rect.width + (InstrumentRect.rect.height) + 100, 0.001f);
            }
            else if (GlobalObserver.inst.bearNumber == 4)
            {
                InstrumentRect = scissor;
                InstrumentRect.localPosition = new Vector3(0, PerentTransform.rect.height + (PerentTransform.rect.height / 10));
            }
            else if (GlobalObserver.inst.bearNumber == 7)
            {
                InstrumentRect = screwD;
                InstrumentRect.localPosition = new Vector3(0, PerentTransform.rect.height + (PerentTransform.rect.height / 10));
            }
            else if(GlobalObserver.inst.bearNumber == 10)
            {
                InstrumentRect = drillRect;
                InstrumentRect.localPosition = new Vector3(0, PerentTransform.rect.height + (PerentTransform.rect.height / 10));
            }
            else
                InstrumentRect.localPosition = new Vector3(0, PerentTransform.rect.height + (PerentTransform.rect.height / 10));
            
            // Overrides the initial 3 before SubscribeToText below, so the label shows the
            // configured limit.
            health.Value = GlobalObserver.inst.healthLimit;
            InstrumentRect.gameObject.SetActive(true);
            // The drill keeps its own sprite; every other instrument shows the knife sprite, and
            // number 11 also takes that sprite's native size.
            if (GlobalObserver.inst.bearNumber != 10)
            {
                InstrumentRect.GetComponent<Image>().sprite = ActualKnife.knifeSprite;
            }
            
            if (GlobalObserver.inst.bearNumber == 11)
                InstrumentRect.GetComponent<Image>().SetNativeSize();
            // на выход из игры
            Observable.Where(Observable.EveryUpdate(), (_ =>
            {
                return Input.GetKeyDown(KeyCode.Escape);
            })).Subscribe((_ =>
            {
                RxButton.clicks.OnNext(Id.HardBack);
            })).AddTo(((Component)this));
            health.SubscribeToText(healthText).AddTo(this);
            score.SubscribeToText(thisGameScores).AddTo(this);
            RxButton.clicks.Subscribe(id =>
            {
                switch (id)
                {
                    case Id.Back:
                    case Id.HardBack:
                    {
                        // Back first closes an open settings popup and resumes. Only with the
                        // popup closed does it leave for scene 0, after stopping every sound
                        // except game_loop and notifying AdmobController.
                        if (settingsPopup.activeSelf)
                        {
                            settingsPopup.SetActive(false);
                            state.Value = State.Resume;
                        }
                        else
                        {
                            soundController.AllStopNitThis("game_loop");
                            AdmobController.Instance.SceneLoading();
                            SceneManager.LoadScene(0);
                        }
                    }
                        break;
                    case Id.Restart:
                        // Restart reloads scene 2 and stops every sound except game_loop.
                        soundController.AllStopNitThis("game_loop");
                        SceneManager.LoadScene(2);
                        break;
                    case Id.Settings:
                        // Settings toggles the popup, stops time while it is open and plays a
                        // different sound for opening and closing.
                        settingsPopup.SetActive(!settingsPopup.activeSelf);
                        state.Value = settingsPopup.activeSelf ? State.Pause : State.Resume;
                        soundController.Play("but_popup_" + (settingsPopup.activeSelf ? "01" : "02"));
                        break;
                }
            }).AddTo(this);

            // Only reaching exactly 0 ends the round; RemoveScores never takes health below 0.
            health.Where(h => h == 0).Subscribe(_ =>
            {
                state.Value = State.HealthWasted;
            }).AddTo(this);

            // The timer running out is the second way a round can end.
            Play.Timer.complete.Subscribe(_ =>
            {
                state.Value = State.TimeWasted;
            }).AddTo(this);

            // State is static and keeps its value from the last scene. Setting Start before the
            // subscriptions restores timeScale 1 after a reload from GameOver, and a wasted state
            // left by Escape does not replay into the ad popup.
            state.Value = State.Start;
            state.Subscribe(s =>
            {
                // Start, Resume and AdsRewarded run time at normal speed; Pause, both wasted
                // states and GameOver freeze it.
                Time.timeScale = s switch
                {
                    State.Start => 1,
                    State.Pause => 0,
                    State.Resume => 1,
                    State.HealthWasted => 0,
                    State.TimeWasted => 0,
                    State.AdsRewarded => 1,
                    State.GameOver => 0,
                    _ => throw new ArgumentOutOfRangeException("s", s, null)
                };
            }).AddTo(this);

            // Both ways of running out lead to the same ad offer.
            state.Where(s => s == State.HealthWasted || s == State.TimeWasted)
                .Subscribe(_ => ShowAdPopup()).AddTo(this);
        }

        /// <summary>
        /// Each showing subscribes anew, and First lets that subscription handle a single result. A
        /// failed or skipped ad ends the round. A finished ad restores what ran out, either by
        /// setting health to settings.rewardedLifes or by restarting the timer, and AdsRewarded
        /// lets time run again. In any other state, a finished ad changes nothing.
        /// </summary>
        private void ShowAdPopup()
        {
            rxPopup.SetActive(true);
            rxPopup.GetComponent<RxPopup>().init();

            rxPopup.GetComponent<RxPopup>().getResult
                .First()
                .Subscribe(r =>
                {
                    switch (r)
                    {
                        case ShowResult.Failed:
                        case ShowResult.Skipped:
                            GameOver();
                            break;
                        case ShowResult.Finished:
                            switch (state.Value)
                            {
                                case State.Start:
                                case State.Pause:
                                case State.Resume:
                                    break;
                                case State.HealthWasted:
                                    health.Value = settings.rewardedLifes;
                                    state.Value = State.AdsRewarded;
                                    break;
                                case State.TimeWasted:
                                    Play.Timer.Restart();
                                    state.Value = State.AdsRewarded;
                                    break;
                                case State.GameOver:
                                case State.AdsRewarded:
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("r", r, null);
                    }
                })
                .AddTo(this);
        }

        /// <summary>
        /// Stops time and kills every DOTween tween, including the looping hand swing, before
        /// showing the final score panel.
        /// </summary>
        private void GameOver()
        {
            state.Value = State.GameOver;
            DOTween.KillAll();
            thisGameScores.text = score + "";
            EndScore.text = score + "";
            GameOverGameObject.SetActive(true);
        }

        /// <summary>
        /// Leaves a splash image under PerentTransform at canvas point (x, y), with a random
        /// rotation and the knife's splash scale. With the drill (number 10) it also adds a shaving
        /// image at scale 1, taken from its Play.Drill component.
        /// </summary>
        private void BeatBoard(float x, float y)
        {
            GameObject newEnter = Instantiate(enterImage.gameObject);
            RectTransform enterRect = newEnter.GetComponent<RectTransform>();
            enterRect.SetParent(PerentTransform);
            newEnter.GetComponent<Image>().sprite = ActualKnife.GetSplashSprite;
            newEnter.GetComponent<Image>().SetNativeSize();
            enterRect.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            enterRect.localScale = ActualKnife.scaleSplash;
            enterRect.localPosition = new Vector3(x, y, 0);
            if (GlobalObserver.inst.bearNumber == 10)
            {
                GameObject newEnter2 = Instantiate(enterImage.gameObject);
                enterRect = newEnter2.GetComponent<RectTransform>();
                enterRect.SetParent(PerentTransform);
                newEnter2.GetComponent<Image>().sprite = InstrumentRect.GetComponent<Play.Drill>().shaving;
                newEnter2.GetComponent<Image>().SetNativeSize();
                enterRect.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
                enterRect.localScale = Vector3.one;
                enterRect.localPosition = new Vector3(x, y, 0);
            }
        }

        /// <summary>
        /// Only hits with canvas x between 250 and 1000 score. Zones 1 and 6 always give 1; in
        /// zones 2 to 5 a lower y gives more, with each zone using its own thresholds. Example: a
        /// Zone3 hit at y = 530 falls in 500..560, gives 2, and is added to score and copied to
        /// GlobalObserver.inst.Scores.
        /// </summary>
        private void AddScore(Play.FingersZone.ZoneHit zoneHit)
        {
            float x = MathPosition(Screen.width, zoneHit.coor.x, PerentTransform.rect.width);
            float y = MathPosition(Screen.height, zoneHit.coor.y, PerentTransform.rect.height);

            if (x >= 250 && x <= 1000)
            {
                var score = 0;
                switch (zoneHit.zone)
                {
                    case Play.FingersZone.Zone.Zone1:
                    case Play.FingersZone.Zone.Zone6:
                        score = 1;
                        break;
                    case Play.FingersZone.Zone.Zone2:
                        if (y < 480)
                        {
                            score = 3;
                        }
                        else if (y >= 480 && y < 540)
                        {
                            score = 2;
                        }
                        else if (y >= 540)
                        {
                            score = 1;
                        }
                        break;
                    case Play.FingersZone.Zone.Zone3:
                        if (y < 500)
                        {
                            score = 3;
                        }
                        else if (y >= 500 && y < 560)
                        {
                            score = 2;
                        }
                        else if (y >= 560)
                        {
                            score = 1;
                        }
                        break;
                    case Play.FingersZone.Zone.Zone4:
                        if (y < 455)
                        {
                            score = 3;
                        }
                        else if (y >= 455 && y < 490)
                        {
                            score = 2;
                        }
                        else if (y >= 490)
                        {
                            score = 1;
                        }
                        break;
                    case Play.FingersZone.Zone.Zone5:
                        if (y < 290)
                        {
                            score = 3;
                        }
                        else if (y >= 290 && y < 320)
                        {
                            score = 2;
                        }
                        else if (y >= 320)
                        {
                            score = 1;
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                this.score.Value += score;
                GlobalObserver.inst.Scores = this.score.Value;
                FlyScore(goodText, "+" + score, x, y);
            }
        }

        /// <summary>
        /// Spawns a floating label under textFlyNoda with the signed text at (x, y) and leaves its
        /// removal to textDestroyer.
        /// </summary>
        private void FlyScore(GameObject prefab, string score, float x, float y)
        {
            var textFly = Instantiate(prefab, textFlyNoda);
            textFly.GetComponent<Text>().text = score;
            textFly.GetComponent<RectTransform>().localPosition = new Vector3(x, y);
            textFly.GetComponent<textDestroyer>().StartDestoy();
        }

        /// <summary>
        /// Subtracts from the round score and from the global score separately and clamps each at
        /// 0. With a score of 2 and a penalty of 4, the score ends at 0, not -2.
        /// </summary>
        private void WTFWithScore(int scores)
        {
            if (score.Value - scores < 0)
            {
                score.Value = 0;
            }
            else
            {
                score.Value -= scores;
            }

            if (GlobalObserver.inst.Scores - scores < 0)
            {
                GlobalObserver.inst.Scores = 0;
            }
            else
            {
                GlobalObserver.inst.Scores -= (int) scores;
            }
        }

        /// <summary>
        /// The penalty shrinks with height: y below 280 costs 4, 280..500 costs 3, 500..580 costs
        /// 2, and 580 or more costs 1. A negative y matches no band and costs 0. One health is also
        /// lost, but health never goes below 0.
        /// </summary>
        private void RemoveScores(float x, float y)
        {
            int specScore = 0;
            if (y >= 0 && y < 280)
            {
                specScore = 4;
            }

            if (y >= 280 && y < 500)
            {
                specScore = 3;
            }

            if (y >= 500 && y < 580)
            {
                specScore = 2;
            }

            if (y >= 580)
            {
                specScore = 1;
            }

            WTFWithScore(specScore);
            health.Value -= health.Value > 0 ? 1 : 0;
            FlyScore(badText, "-" + specScore, x, y);
        }

        /// <summary>
        /// Rescales a screen coordinate to the parent rect's size by way of a percentage. Example:
        /// pos 540 on a 1080-pixel screen is 50%, which on a 1920-unit rect gives 960.
        /// </summary>
        private static float MathPosition(float max, float pos, float actualCord)
        {
            var a = 100f / max * pos;
            var b = actualCord / 100f * a;
            return b;
        }
    }
}
