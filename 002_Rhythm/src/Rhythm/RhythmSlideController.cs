/*
 * Lays out and animates one slide note made of child objects found by name: three line pieces (one
 * at the start, one at the end and a body stretched between them), two balls and two colliders.
 * Setup places them between a start and an end position and resets the judgement. UpdateGuide is
 * then called each frame: before the hit it fades the guide in, and after it moves a ball along
 * the line while checking touches or the mouse against the colliders in order. IsSlideSuccess
 * reports the outcome of those checks.
 */
using UnityEngine;
using Rhythm;

namespace Rhythm
{
  public class RhythmSlideController
  {
    ///	スライドラインのスプライト.
    private GameObjectAccessor<SpriteRenderer>[] m_slideLine = new GameObjectAccessor<SpriteRenderer>[3];
    ///	スライドボール.
    private Transform[] m_slideBallBase = new Transform[2];
    private GameObjectAccessor<SpriteRenderer>[] m_slideBallSprite = new GameObjectAccessor<SpriteRenderer>[2];
    private TweenRotation[] m_ballTween = new TweenRotation[2];
    ///	コリジョン.
    private BoxCollider2D[] m_boxCollider = new BoxCollider2D[2];

    public GameObject m_baseObject = null;
    private Vector3 m_startPos = new Vector3();
    private Vector3 m_endPos = new Vector3();
    /// <summary>
    /// Index of the next collider to touch: 0 is the body collider, 1 the end collider, and
    /// reaching 2 means success.
    /// </summary>
    private int m_checkIndex = 0;
    private bool m_isSlideSuccess;
    private long m_hitStartTime = 0;

    /// <summary>
    /// The hierarchy must contain the named children, because FindChild returns null for a missing
    /// one and the GetComponent call that follows then throws.
    /// </summary>
    public RhythmSlideController(Transform baseTr)
    {
      m_baseObject = baseTr.gameObject;
      for (int i = 0; i < this.m_slideLine.Length; i++)
      {
        this.m_slideLine[i] = new GameObjectAccessor<SpriteRenderer>(
          baseTr.FindChild("ConnectLines/connectLineTest_" + i).GetComponent<SpriteRenderer>());
      }
      for (int i = 0; i < this.m_slideBallSprite.Length; i++)
      {
        this.m_slideBallBase[i] = baseTr.FindChild("SlideBalls/SlideBall" + i).transform;
        this.m_slideBallSprite[i] = new GameObjectAccessor<SpriteRenderer>(
          this.m_slideBallBase[i].
          FindChild("ball").GetComponent<SpriteRenderer>());
        this.m_slideBallBase[i].gameObject.SetActive(false);

        m_ballTween[i] = m_slideBallSprite[i].transform.GetComponent<TweenRotation>();
      }
      for (int i = 0; i < this.m_boxCollider.Length; i++)
      {
        this.m_boxCollider[i] = baseTr.FindChild("Collision" + i).GetComponent<BoxCollider2D>();
      }
    }

    public void Setup(Vector3 start, Vector3 end, int panelIndex, PutChipData pcd)
    {
      this.m_checkIndex = 0;
      this.m_hitStartTime = 0;
      this.m_isSlideSuccess = false;

      this.m_baseObject.SetActive(true);

      this.m_startPos = start;
      this.m_endPos = end;

      this.m_slideLine[0].transform.localPosition = start;
      this.m_slideLine[1].transform.localPosition = end;

      float distance = (this.m_startPos - this.m_endPos).magnitude;
      this.m_slideLine[2].transform.localPosition =
        RhythmController.SetVectorZ(m_startPos + ((m_endPos - m_startPos) / 2f), -1);
      // The body is scaled by the gap left after 0.6 units: a distance of 1.6 gives an x scale of
      // 100, and at 0.6 or less the body is hidden below.
      this.m_slideLine[2].transform.localScale = new Vector3((distance - 0.6f) * 100f, 0.5f, 1f);

      Vector2 defaultV = new Vector2(-1, 0f);
      Vector2 lineV = m_startPos - m_endPos;
      // Vector2.Angle is unsigned (0 to 180), so panelIndex sets the turning direction: above 3
      // turns positive, otherwise negative.
      int flip = (panelIndex > 3) ? 1 : -1;
      Quaternion q = Quaternion.Euler(new Vector3(0f, 0f, flip * Vector2.Angle(defaultV, lineV)));
      for (int i = 0; i < this.m_slideLine.Length; i++)
      {
        this.m_slideLine[i].transform.localRotation = q;
        this.m_slideLine[i].gameObject.SetActive(true);
      }
      this.m_slideLine[2].gameObject.SetActive(distance > 0.6f);

      this.m_boxCollider[1].transform.localPosition = end;
      this.m_boxCollider[0].transform.localPosition = this.m_slideLine[2].transform.localPosition;
      this.m_boxCollider[0].transform.localRotation = q;

      this.m_slideBallBase[0].gameObject.SetActive(false);

      this.m_slideBallBase[1].gameObject.SetActive(true);
      this.m_slideBallBase[1].transform.localPosition = this.m_startPos;
      // Adding end minus start to start puts the second ball exactly at the end point; the first
      // ball stays hidden until the hit.
      this.m_slideBallBase[1].transform.localPosition += this.m_endPos - this.m_startPos;

      for (int i = 0; i < this.m_ballTween.Length; i++)
      {
        // Duration is the slide interval converted from milliseconds; an interval of 1000 gives 1
        // second.
        m_ballTween[i].duration = (float)pcd.m_slideInterval / 1000f;
      }
    }

    public bool IsSlideSuccess()
    {
      return m_isSlideSuccess;
    }


    /// <summary>
    /// pow is a 0-to-1 progress value. Before the hit it sets guide alpha from 0.3 (pow 0) to 1.0
    /// (pow 1); after the hit it sets the ball's position from start to end.
    /// </summary>
    public void UpdateGuide(bool isBefore, float pow, long nowTime)
    {
      if (isBefore)
      {
        float aNum = 0.3f + pow * 0.7f;
        for (int i = 0; i < this.m_slideLine.Length; i++)
        {
          this.m_slideLine[i].baseObj.color = new Color(1f, 1f, 1f, aNum);
        }

        this.m_slideBallSprite[1].baseObj.color = new Color(1f, 1f, 1f, aNum);
      }
      else
      {
        if (m_hitStartTime == 0)
        {
          m_hitStartTime = nowTime;
        }

        this.m_slideBallBase[0].gameObject.SetActive(true);

        this.m_slideBallBase[0].transform.localPosition = this.m_startPos;
        // pow 0.5 puts the moving ball halfway along, and the line is then redrawn from the ball
        // to the fixed end piece.
        this.m_slideBallBase[0].transform.localPosition += (this.m_endPos - this.m_startPos) * pow;

        Vector3 start = this.m_slideBallBase[0].localPosition;
        Vector3 end = this.m_slideLine[1].transform.localPosition;
        float distance = (start - end).magnitude;

        this.m_slideLine[0].transform.localPosition = start;
        this.m_slideLine[1].transform.localPosition = end;

        if (distance > 0.6f)
        {
          this.m_slideLine[2].transform.localPosition = RhythmController.SetVectorZ(start + ((end - start) / 2), -1);
          this.m_slideLine[2].transform.localScale = new Vector3((distance - 0.6f) * 100f, 0.5f, 1f);
        }
        else if (distance >= 0.1f)
        {
          // Between 0.1 and 0.6 only the body is hidden; below 0.1 all three pieces are hidden.
          this.m_slideLine[2].gameObject.SetActive(false);
        }
        else
        {
          for (int i = 0; i < this.m_slideLine.Length; i++)
          {
            this.m_slideLine[i].gameObject.SetActive(false);
          }
        }

        //	判定.
        if (this.m_boxCollider.Length == this.m_checkIndex)
        {
          // Colliders must be touched in order, and each call advances at most one step. Touching
          // the body and then the end on two calls therefore sets success on the third call.
          this.m_isSlideSuccess = true;
          return;
        }

        if (Input.touchCount > 0)
        {
          for (int i = 0; i < Input.touchCount && i < RhythmController.PANEL_HIT_INFO_NUM; i++)
          {
            var t = Input.GetTouch(i);
            // OverlapPoint takes a Vector2, so the z from ScreenToWorldPoint is dropped. Only the
            // first of up to PANEL_HIT_INFO_NUM touches over the current collider counts.
            var pos = Camera.main.ScreenToWorldPoint(t.position);
            if (this.m_boxCollider[this.m_checkIndex].OverlapPoint(pos))
            {
              this.m_checkIndex++;
              break;
            }
          }
        }
        else if (Input.GetMouseButton(0))
        {
          // The mouse is checked only when there are no touches.
          var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
          if (this.m_boxCollider[this.m_checkIndex].OverlapPoint(pos))
          {
            this.m_checkIndex++;
          }
        }
      }
    }

  }
}
