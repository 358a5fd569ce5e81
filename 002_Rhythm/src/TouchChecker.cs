using UnityEngine;

/// <summary>
/// アクション
/// </summary>
public class TouchChecker : MonoBehaviour
{
    public Texture GizmoTouchTexture;
    public bool isDrawGizmoTouch;

    public enum TouchStatus
    {
        None = 0,
        Tap,
        MTap,
        HoldDown,
        Hold,
        Drug,
        Slide,
        Pinch
    };

    static float HOLD_TIME = 0.2f;          // 0.2秒長押しでHOLDを判定します
    static float INTERVAL_TIME = 0.16f;         // 0.16秒で次のタッチがないときNONEになります
    static float On_Time = 0;
    static float Off_Time = 0;
    static bool isMoved = false;

    static TouchStatus Status = TouchStatus.None;
    static TouchStatus StatusStack = TouchStatus.None;
    static int TapCount = 0;

    static Vector3 Point1   = Vector3.zero;
    static Vector3 Dir1     = Vector3.zero;
    static Vector3 Point2   = Vector3.zero;
    static Vector3 Dir2     = Vector3.zero;
    static Vector3 OldPoint1 = Vector3.zero;
    static Vector3 OldDir1  = Vector3.zero;
    static Vector3 OldPoint2 = Vector3.zero;
    static Vector3 OldDir2  = Vector3.zero;

    public static TouchStatus getStatus()
    {
        return Status;
    }

    public static int getTapCount()
    {
        return TapCount;
    }

    public static Vector3 getPoint1()
    {
        return Point1;
    }

    public static Vector3 getDir1()
    {
        return Dir1;
    }

    public static Vector3 getPoint2()
    {
        return Point2;
    }

    public static Vector3 getDir2()
    {
        return Dir2;
    }

    public static Vector3 getOldPoint1()
    {
        return OldPoint1;
    }

    public static Vector3 getOldDir1()
    {
        return OldDir1;
    }

    public static Vector3 getOldPoint2()
    {
        return OldPoint2;
    }

    public static Vector3 getOldDir2()
    {
        return OldDir2;
    }

    public static bool isTap()
    {
        return Status == TouchStatus.Tap && TapCount == 1;
    }

    public static bool isDoubleTap()
    {
        return Status == TouchStatus.Tap && TapCount == 2;
    }

    public static bool isMultiTap()
    {
        return Status == TouchStatus.MTap && TapCount == 1;
    }

    public static bool isDoubleMultiTap()
    {
        return Status == TouchStatus.MTap && TapCount == 2;
    }

    public static bool isSlide()
    {
        return Status == TouchStatus.Slide;
    }

    public static bool isHoldDown()
    {
        return Status == TouchStatus.HoldDown;
    }

    public static bool isHold()
    {
        return Status == TouchStatus.Hold;
    }

    public static bool isDrug()
    {
        return Status == TouchStatus.Drug;
    }

    public static bool isPinch()
    {
        return Status == TouchStatus.Pinch;
    }

    public static bool isTouch()
	{
		return myTouchCount >= 1;
	}

    ///////////////////////////// ^^^ static変数、関数 vvv ////////////////////////////////

    void resetTouch()
    {
        On_Time = 0;
        Off_Time = 0;
        isMoved = false;
        Status = TouchStatus.None;
        StatusStack = TouchStatus.None;

        Point1 = Vector3.zero;
        Dir1 = Vector3.zero;

        Point2 = Vector3.zero;
        Dir2 = Vector3.zero;

        OldPoint1 = Point1;
        OldDir1 = Dir1;

        OldPoint2 = Point2;
        OldDir2 = Dir2;
    }

    void calcTouch()
    {
        OldPoint1 = Point1;
        OldDir1 = Dir1;
        OldPoint2 = Point2;
        OldDir2 = Dir2;

        myTouchCount = Input.touchCount;
        
        if (myTouchCount >= 2)
        {
            myTouch1.set(Input.GetTouch(0));
            myTouch2.set(Input.GetTouch(1));
        }
        else if (myTouchCount >= 1)
        {
            myTouch1.set(Input.GetTouch(0));
		}

        if (myTouchCount >= 2)
        {
            if (myTouch1.phase == TouchPhase.Began || myTouch2.phase == TouchPhase.Began)
            {
                On_Time = 0;

                if (myTouch1.tapCount == 1 && myTouch2.tapCount == 1)
                {
                    TapCount = 0;
                    isMoved = false;
                }
            }
            else if (myTouch1.phase == TouchPhase.Ended || myTouch2.phase == TouchPhase.Ended)
            {
                Off_Time = 0;
                On_Time = 0;

                if (Status == TouchStatus.None && StatusStack == TouchStatus.None && !isMoved && TapCount == 0)
                {
                    StatusStack = TouchStatus.MTap;
                }
            }
            else if (myTouch1.phase == TouchPhase.Moved || myTouch2.phase == TouchPhase.Moved)
            {
                On_Time += Time.deltaTime;
                isMoved = true;
            }
            else if (myTouch1.phase == TouchPhase.Stationary && myTouch2.phase == TouchPhase.Stationary)
            {
                On_Time += Time.deltaTime;
            }
            else
            {
            }

            // マルチタッチ状態遷移
            if (Status == TouchStatus.None || Status == TouchStatus.Slide)
            {
                if (isMoved)
                {
                    Status = TouchStatus.Pinch;
                }
            }
            else
            {
            }
            
            if (myTouch1.phase != TouchPhase.Ended && myTouch1.phase != TouchPhase.Canceled)
            {
                Point1 = myTouch1.position;
                Dir1 = myTouch1.deltaPosition;
			}
		    if (myTouch2.phase != TouchPhase.Ended && myTouch2.phase != TouchPhase.Canceled)
            {
                Point2 = myTouch2.position;
                Dir2 = myTouch2.deltaPosition;
            }
        }
        else if (myTouchCount >= 1)
        {
            if (Status == TouchStatus.HoldDown)
            {
                Status = TouchStatus.Hold;
            }

            if (myTouch1.phase == TouchPhase.Began)
            {
                On_Time = 0;

                if (myTouch1.tapCount == 1)
                {
                    TapCount = 0;
                    isMoved = false;
                }
            }
            else if (myTouch1.phase == TouchPhase.Ended)
            {
                Off_Time = 0;
                On_Time = 0;

                if ( Status == TouchStatus.None && StatusStack == TouchStatus.None && !isMoved && TapCount == 0)
                {
                    StatusStack = TouchStatus.Tap;
                }
                else
                {
                }
            }
            else if (myTouch1.phase == TouchPhase.Moved)
            {
                On_Time += Time.deltaTime;
                isMoved = true;
            }
            else if (myTouch1.phase == TouchPhase.Stationary)
            {
                On_Time += Time.deltaTime;

                if (!isMoved)
                {
                    if (On_Time > HOLD_TIME)
                    {
                        if (Status == TouchStatus.None)
                        {
                            Status = TouchStatus.HoldDown;
                        }
                        else
                        {
                            Status = TouchStatus.Hold;
                        }
                    }
                }
            }
            else
            {
            }

            if (Status == TouchStatus.None || Status == TouchStatus.Pinch)
            {
                if (isMoved == true)
                {
                    Status = TouchStatus.Slide;
                }
            }
            else if (Status == TouchStatus.Hold)
            {
                if (isMoved)
                {
                    Status = TouchStatus.Drug;
                }
            }
            
            if (myTouch1.phase != TouchPhase.Ended && myTouch1.phase != TouchPhase.Canceled)
            {
                Point1 = myTouch1.position;
                Dir1 = myTouch1.deltaPosition;
            }
        }
        else
        {
            On_Time = 0;
            
            Off_Time += Time.deltaTime;

            if (StatusStack != TouchStatus.None)
            {
                if (Off_Time > INTERVAL_TIME)
                {
                    Status = StatusStack;
                    StatusStack = TouchStatus.None;
                    TapCount = myTouch1.tapCount;
                }
            }
            else
            {
                Status = TouchStatus.None;
            }
        }
    }

    class myTouch
    {
        public int fingerId;
        public Vector2 position = Vector2.zero;
        public Vector2 deltaPosition = Vector2.zero;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase = TouchPhase.Canceled;

		public myTouch()
		{
		}
		
        public void reset()
        {
            fingerId = 0;
            position = Vector2.zero;
            deltaPosition = Vector2.zero;
            deltaTime = 0;
            tapCount = 0;
            phase = TouchPhase.Canceled;
        }

        public void set(Touch _tc)
        {
            fingerId = _tc.fingerId;
            position = _tc.position;
            deltaPosition = _tc.deltaPosition;
            deltaTime = _tc.deltaTime;
            tapCount = _tc.tapCount;
            phase = _tc.phase;
        }
    }
    static myTouch myTouch1 = new myTouch();
    static myTouch myTouch2 = new myTouch();
    static myTouch myTouch1Old = new myTouch();
    static myTouch myTouch2Old = new myTouch();
    static int myTouchCount = 0;
    
	///////////////////////////// ^^^ ローカル変数、関数 vvv ////////////////////////////////

    void Awake()
    {
#if UNITY_EDITOR
        Debug.Log("Input.touchSupported = " + Input.touchSupported);
        Debug.Log("Input.touchCount = " + Input.touchCount);
        Debug.Log("Input.multiTouchEnabled = " + Input.multiTouchEnabled);
#endif
    }

    void Start()
    {
        myTouch1.reset();
        myTouch2.reset();
    }
    
    void Update()
    {
        calcTouch();
    }
}
