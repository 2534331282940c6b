using UnityEngine;


public class L2DTouch : MonoBehaviour 
{
  /// <summary>
  /// TouchDetail is a struct, so the methods update it in place through this field. Editing a local
  /// copy would leave the stored state unchanged.
  /// </summary>
  public TouchDetail mCurrentTouch;
  void Awake()
  {
    TouchDetail nullDetail = new TouchDetail();
    mCurrentTouch = nullDetail;
  }

  /// <summary>
  /// Pixels moved per second over the current unbroken run of moving frames. For example, 120
  /// pixels over 0.2 seconds gives 600. It returns 0 when no time has been accumulated, which
  /// avoids dividing by zero.
  /// </summary>
  public float SlashSpeed
  {
    get
    {
      if (mCurrentTouch.mSlashTime != 0)
      {
        return mCurrentTouch.mSlashDistance / mCurrentTouch.mSlashTime;
      }
      else
      {
        return 0;
      }
    }
  }

  /// <summary>
  /// Every active touch writes into the same single TouchDetail. A later touch in Input order
  /// replaces the phase flags and positions written by an earlier one in the same call.
  /// </summary>
  public void ProcessTouches()
  {
    // Clear the one-shot gesture flags left over from the previous call.
    if(mCurrentTouch.tapped)
    {
      mCurrentTouch.tapped = false;
    }
    if(mCurrentTouch.touched)
    {
      mCurrentTouch.touched = false;
    }
    if(mCurrentTouch.upslashed)
    {
      mCurrentTouch.upslashed = false;
    }
    if(mCurrentTouch.brushed)
    {
      mCurrentTouch.brushed = false;
    }

    Touch singleTouch;
    for(int i = 0; i < Input.touchCount; i++)
    {
      singleTouch = Input.GetTouch(i);
      mCurrentTouch.touchBegan = singleTouch.phase == TouchPhase.Began;
      mCurrentTouch.touchEnded = (singleTouch.phase == TouchPhase.Ended) || (singleTouch.phase == TouchPhase.Canceled);
      // Stationary counts as touching, so a finger held still still advances the hold timer.
      mCurrentTouch.touching = (singleTouch.phase == TouchPhase.Moved) || (singleTouch.phase == TouchPhase.Stationary);
      // On press, reset the stroke and record the start. Then skip the movement and gesture logic,
      // so the first delta is measured from this position on a later frame.
      if(mCurrentTouch.touchBegan)
      {
        mCurrentTouch.mTouchTimer = 0;
        mCurrentTouch.delta = Vector2.zero;
        mCurrentTouch.totalDelta = Vector2.zero;
        mCurrentTouch.brushDelta = Vector2.zero;
        mCurrentTouch.mAlreadyTouched = false;
        mCurrentTouch.mAlreadyBrushed = false;
        mCurrentTouch.mBrushCount = 0;
        mCurrentTouch.lastPos = mCurrentTouch.pos;
        mCurrentTouch.pos = singleTouch.position;
        mCurrentTouch.beginPos = singleTouch.position;
        continue;
      }

      Vector2 currentTouchPos = singleTouch.position;
      // False when the position has not changed since the last call. That resets the slash
      // accumulators further down.
      bool shouldCheckSlash = mCurrentTouch.pos != currentTouchPos;
      // Keep the previous step before it is overwritten, so the turn-back test can compare it with
      // the accumulated brush direction.
      Vector2 lastDelta = mCurrentTouch.delta;
      mCurrentTouch.delta = currentTouchPos - mCurrentTouch.pos;
      mCurrentTouch.totalDelta += mCurrentTouch.delta;
      mCurrentTouch.lastPos = mCurrentTouch.pos;
      mCurrentTouch.pos = currentTouchPos;
      mCurrentTouch.brushDelta += mCurrentTouch.delta;

      //a stroke turning back allows a new brush
      if(mCurrentTouch.mAlreadyBrushed && lastDelta.magnitude > 0 && mCurrentTouch.brushDelta.magnitude > 0)
      {
        // The dominant axis of brushDelta picks the direction to test. For example, if brushDelta
        // is (26, 3) and the previous step was (-4, 0), x dominates, is positive, and the last
        // step went negative. That clears brushDelta and mAlreadyBrushed, so the brush test below
        // can fire again in this same call.
        if(Mathf.Abs(mCurrentTouch.brushDelta.x) > Mathf.Abs(mCurrentTouch.brushDelta.y))
        {
          if(mCurrentTouch.brushDelta.x > 0)
          {
            if(lastDelta.x < 0)
            {
              mCurrentTouch.mAlreadyBrushed = false;
              mCurrentTouch.brushDelta = Vector2.zero;
            }
          }
          else if(lastDelta.x > 0)
          {
            mCurrentTouch.mAlreadyBrushed = false;
            mCurrentTouch.brushDelta = Vector2.zero;
          }
        }
        else
        {
          if(mCurrentTouch.brushDelta.y > 0)
          {
            if(lastDelta.y < 0)
            {
              mCurrentTouch.mAlreadyBrushed = false;
              mCurrentTouch.brushDelta = Vector2.zero;
            }
          }
          else if(lastDelta.y > 0)
          {
            mCurrentTouch.mAlreadyBrushed = false;
            mCurrentTouch.brushDelta = Vector2.zero;
          }
        }
      }

      // Distance and time add up only while the position keeps changing. One still call zeroes
      // both, so SlashSpeed reflects only the latest run of motion.
      if(shouldCheckSlash)
      {
        mCurrentTouch.mSlashDistance += mCurrentTouch.delta.magnitude;
        mCurrentTouch.mSlashTime += Time.deltaTime;
      }
      else
      {
        mCurrentTouch.mSlashDistance = 0;
        mCurrentTouch.mSlashTime = 0;
      }
      // draging is recomputed every call and is true only while the touch has been held for at
      // least 0.15 seconds.
      mCurrentTouch.draging = false;

      if(mCurrentTouch.touching)
      {
        mCurrentTouch.mTouchTimer += Time.deltaTime;
        // A hold of at least 0.1 seconds with no more than 3 pixels of total movement fires
        // touched once per stroke. mAlreadyTouched blocks repeats.
        if(mCurrentTouch.mAlreadyTouched == false && mCurrentTouch.mTouchTimer >= 0.1f && mCurrentTouch.totalDelta.magnitude <= 3)
        {
          mCurrentTouch.touched = true;
          mCurrentTouch.mAlreadyTouched = true;
        }
        // A hold of at least 0.1 seconds that has moved more than 3 pixels fires brushed. It fires
        // again only after the turn-back reset above clears mAlreadyBrushed.
        if(mCurrentTouch.mAlreadyBrushed == false && mCurrentTouch.mTouchTimer >= 0.1f && mCurrentTouch.totalDelta.magnitude > 3)
        {
          mCurrentTouch.brushed = true;
          mCurrentTouch.mAlreadyBrushed = true;
          mCurrentTouch.mBrushCount++;
          mCurrentTouch.mLastBrushedPos = mCurrentTouch.pos;
        }
        if(mCurrentTouch.mTouchTimer >= 0.15f)
        {
          mCurrentTouch.draging = true;
        }
      }
      else if(mCurrentTouch.touchEnded)
      {
        // mTouchTimer advances only on touching frames, so a quick release leaves it under 0.1. A
        // release with total (5, 25) has magnitude about 25.5 and y above 10, so it is an upslash.
        // A release with (15, -15) has magnitude about 21.2 but negative y, so it counts as
        // touched.
        if(mCurrentTouch.mTouchTimer < 0.1f)
        {
          if(mCurrentTouch.totalDelta.magnitude > 20 && mCurrentTouch.totalDelta.y > 10)
          {
            mCurrentTouch.upslashed = true;
          }
          else
          {
            mCurrentTouch.touched = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Runs the same pipeline from the left mouse button and cursor position. Unlike ProcessTouches,
  /// movement tracking runs on every call even with no button held. Position, deltas and slash
  /// values therefore follow the hovering cursor, and totalDelta keeps growing until the next press
  /// resets it.
  /// </summary>
  public void ProcessFakeTouches()
  {
    mCurrentTouch.touchBegan = Input.GetMouseButtonDown(0);
    mCurrentTouch.touchEnded = Input.GetMouseButtonUp(0);
    mCurrentTouch.touching = Input.GetMouseButton(0);

    if(mCurrentTouch.tapped)
    {
      mCurrentTouch.tapped = false;
    }
    if(mCurrentTouch.touched)
    {
      mCurrentTouch.touched = false;
    }
    if(mCurrentTouch.upslashed)
    {
      mCurrentTouch.upslashed = false;
    }
    if(mCurrentTouch.brushed)
    {
      mCurrentTouch.brushed = false;
    }

    if(mCurrentTouch.touchBegan)
    {
      mCurrentTouch.mTouchTimer = 0;
      mCurrentTouch.delta = Vector2.zero;
      mCurrentTouch.totalDelta = Vector2.zero;
      mCurrentTouch.brushDelta = Vector2.zero;
      mCurrentTouch.mAlreadyTouched = false;
      mCurrentTouch.mAlreadyBrushed = false;
      mCurrentTouch.mBrushCount = 0;
      mCurrentTouch.lastPos = mCurrentTouch.pos;
      // Input.mousePosition is a Vector3, and assigning it to a Vector2 drops z.
      mCurrentTouch.pos = Input.mousePosition;
      mCurrentTouch.beginPos = Input.mousePosition;
      return;
    }

    Vector2 currentTouchPos = Input.mousePosition;
    bool shouldCheckSlash = mCurrentTouch.pos != currentTouchPos;
    Vector2 lastDelta = mCurrentTouch.delta;
    mCurrentTouch.delta = currentTouchPos - mCurrentTouch.pos;
    mCurrentTouch.totalDelta += mCurrentTouch.delta;
    mCurrentTouch.lastPos = mCurrentTouch.pos;
    mCurrentTouch.pos = currentTouchPos;
    mCurrentTouch.brushDelta += mCurrentTouch.delta;

    //a stroke turning back allows a new brush
    if(mCurrentTouch.mAlreadyBrushed && lastDelta.magnitude > 0 && mCurrentTouch.brushDelta.magnitude > 0)
    {
      if(Mathf.Abs(mCurrentTouch.brushDelta.x) > Mathf.Abs(mCurrentTouch.brushDelta.y))
      {
        if(mCurrentTouch.brushDelta.x > 0)
        {
          if(lastDelta.x < 0)
          {
            mCurrentTouch.mAlreadyBrushed = false;
            mCurrentTouch.brushDelta = Vector2.zero;
          }
        }
        else if(lastDelta.x > 0)
        {
          mCurrentTouch.mAlreadyBrushed = false;
          mCurrentTouch.brushDelta = Vector2.zero;
        }
      }
      else
      {
        if(mCurrentTouch.brushDelta.y > 0)
        {
          if(lastDelta.y < 0)
          {
            mCurrentTouch.mAlreadyBrushed = false;
            mCurrentTouch.brushDelta = Vector2.zero;
          }
        }
        else if(lastDelta.y > 0)
        {
          mCurrentTouch.mAlreadyBrushed = false;
          mCurrentTouch.brushDelta = Vector2.zero;
        }
      }
    }

    if(shouldCheckSlash)
    {
      mCurrentTouch.mSlashDistance += mCurrentTouch.delta.magnitude;
      mCurrentTouch.mSlashTime += Time.deltaTime;
    }
    else
    {
      mCurrentTouch.mSlashDistance = 0;
      mCurrentTouch.mSlashTime = 0;
    }
    mCurrentTouch.draging = false;

    if(mCurrentTouch.touching)
    {
      mCurrentTouch.mTouchTimer += Time.deltaTime;
      if(mCurrentTouch.mAlreadyTouched == false && mCurrentTouch.mTouchTimer >= 0.1f && mCurrentTouch.totalDelta.magnitude <= 3)
      {
        mCurrentTouch.touched = true;
        mCurrentTouch.mAlreadyTouched = true;
      }
      if(mCurrentTouch.mAlreadyBrushed == false && mCurrentTouch.mTouchTimer >= 0.1f && mCurrentTouch.totalDelta.magnitude > 3)
      {
        mCurrentTouch.brushed = true;
        mCurrentTouch.mAlreadyBrushed = true;
        mCurrentTouch.mBrushCount++;
        mCurrentTouch.mLastBrushedPos = mCurrentTouch.pos;
      }
      if(mCurrentTouch.mTouchTimer >= 0.15f)
      {
        mCurrentTouch.draging = true;
      }
    }
    else if(mCurrentTouch.touchEnded)
    {
      // Same quick-release rule as the touch path: under 0.1 seconds of hold, an upward flick is
      // an upslash and anything else counts as touched.
      if(mCurrentTouch.mTouchTimer < 0.1f)
      {
        if(mCurrentTouch.totalDelta.magnitude > 20 && mCurrentTouch.totalDelta.y > 10)
        {
          mCurrentTouch.upslashed = true;
        }
        else
        {
          mCurrentTouch.touched = true;
        }
      }
    }
  }

  /// <summary>
  /// Per-stroke state shared by both processing methods. Positions and deltas are in screen pixels.
  /// </summary>
  public struct TouchDetail
  {
    public Vector2 pos;
    public Vector2 lastPos;
    public Vector2 delta;
    public Vector2 totalDelta;
    public Vector2 brushDelta;

    public Vector2 beginPos;

    public bool touchBegan;
    public bool touchEnded;
    public bool touching;

    /// <summary>
    /// Counts seconds only on frames where the touch is held, and resets on press.
    /// </summary>
    public float mTouchTimer;
    public float mSlashDistance;
    public float mSlashTime;

    public bool draging;
    public bool tapped;
    public bool touched;
    public bool upslashed;
    public bool brushed;

    public bool mAlreadyTouched;
    public bool mAlreadyBrushed;

    public Vector2 mLastBrushedPos;

    public int mBrushCount;
  }
}
