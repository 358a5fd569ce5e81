/*
 * Drives a SpriteRenderer's alpha, tinted white, from an on/off flag and a time stamp that the
 * caller passes in each frame. The constructor, Reset and UpdateActionForce set alpha directly.
 * UpdateAction fades toward maxAlpha while on and toward 0 while off. UpdatePingPongAction keeps
 * pulsing between 0 and maxAlpha while on. Both update methods share isEnable, switchTime and
 * currentAlpha, and time each fade from the last switch.
 */
using UnityEngine;

namespace Rhythm {
  class AlphaAction {
    // フィルタが現在点灯可能か
    bool isEnable = false;
    /// <summary>
    /// Time stamp of the last on/off change or ping-pong turnaround, compared with crtTime in the
    /// same unit as actionTime.
    /// </summary>
    long switchTime = 0;
    SpriteRenderer sprite = null;

    float currentAlpha = 1.0f;
    float actionTime = 200; // ms
    float maxAlpha = 0.5f;
    /// <summary>
    /// Ping-pong direction: true means rising toward maxAlpha.
    /// </summary>
    bool fadeInFlg = true;

    public AlphaAction(SpriteRenderer sr, float at, float ma, float initAlpah) {
      this.sprite = sr;
      this.actionTime = at;
      this.maxAlpha = ma;
      this.currentAlpha = initAlpah;
      this.sprite.color = new Color(1f, 1f, 1f, this.currentAlpha);
    }

    public void Reset() {
      this.isEnable = true;
      this.fadeInFlg = false;
      this.currentAlpha = this.maxAlpha;
      this.sprite.color = new Color(1f, 1f, 1f, this.currentAlpha);
    }

    public void UpdateActionForce(float alpha) {
      this.isEnable = true;
      this.currentAlpha = alpha;
      this.sprite.color = new Color(1f, 1f, 1f, alpha);
    }

    public void UpdateAction(bool filterEnable, long crtTime, float ma = 0) {
      if(ma > 0) {
        this.maxAlpha = ma;
      }

      // 切り替わり
      if(this.isEnable != filterEnable) {
        this.isEnable = filterEnable;
        this.switchTime = crtTime;
      }
      float tmpTime = crtTime - this.switchTime;

      // ON
      if(this.isEnable) {
        // Linear rise: with actionTime 200 and maxAlpha 0.5, 100 ms after switching on gives 0.25,
        // and Max stops alpha from dropping back.
        float later = (tmpTime / this.actionTime) * this.maxAlpha;
        this.currentAlpha = Mathf.Max(later, this.currentAlpha);
      } else { // OFF
        // The curve starts from 1, so with actionTime 200 and maxAlpha 0.5 it falls below 0.5 only
        // after 200 ms and reaches 0 at 400 ms; Min stops alpha from rising.
        float later = 1.0f - ((tmpTime / this.actionTime) * this.maxAlpha);
        this.currentAlpha = Mathf.Min(later, this.currentAlpha);
      }
      this.currentAlpha = Mathf.Clamp(this.currentAlpha, 0f, this.maxAlpha);
      this.sprite.color = new Color(1f, 1f, 1f, this.currentAlpha);
      this.sprite.enabled = (currentAlpha != 0);
    }

    public void UpdatePingPongAction(bool filterEnable, long crtTime, float ma = 0) {
      if(ma > 0) {
        this.maxAlpha = ma;
      }

      // 切り替わり
      if(this.isEnable != filterEnable) {
        this.isEnable = filterEnable;
        this.switchTime = crtTime;

        // Switching on first fades down from the current alpha. Switching off sets the rising
        // flag, but the rising branch also requires isEnable, so while off the falling branch runs
        // and never flips direction.
        if(this.isEnable) {
          this.fadeInFlg = false;
        } else {
          this.fadeInFlg = true;
        }
      }
      float tmpTime = crtTime - this.switchTime;

      // ON
      if(this.isEnable && this.fadeInFlg) {
        float later = (tmpTime / this.actionTime) * this.maxAlpha;
        this.currentAlpha = Mathf.Max(later, this.currentAlpha);
        if(this.currentAlpha >= this.maxAlpha && this.isEnable) {
          this.fadeInFlg = false;
          this.switchTime = crtTime;
        }
      } else { // OFF
        float later = 1.0f - ((tmpTime / this.actionTime) * this.maxAlpha);
        this.currentAlpha = Mathf.Min(later, this.currentAlpha);
        if(this.currentAlpha <= 0 && this.isEnable) {
          this.fadeInFlg = true;
          this.switchTime = crtTime;
        }
      }
      this.currentAlpha = Mathf.Clamp(this.currentAlpha, 0f, this.maxAlpha);
      this.sprite.color = new Color(1f, 1f, 1f, this.currentAlpha);
      this.sprite.enabled = (currentAlpha != 0);
    }
  }

}
