/*
 * Holds the sprites and materials for notes, slide lines and judgement effects as public
 * MonoBehaviour fields, editable in the Unity Inspector. Two lookups pick a sprite by slide-line
 * slot or by note result.
 */
using UnityEngine;
using Rhythm;

namespace Rhythm {
  public class RhythmReferenceData : MonoBehaviour {

    //タップ、フリックのロングのテール画像.
    public Sprite m_spriteBreakTailShutter;
    public Sprite m_spriteSkillBreakTailShutter;

    ///	タップ、フリックで使用するマテリアル.
    public Material[] m_spriteNoteMaterial = new Material[4];
    public Material[] m_spriteBreakMaterial = new Material[4];

    ///	タップ、フリック.
    public Sprite[] m_spriteNote = new Sprite[4];
    ///	タップ、フリックの歓唱.
    public Sprite[] m_spriteBreak = new Sprite[4];
    ///	タップ、フリック.
    public Sprite[] m_spriteShutter = new Sprite[4];
    public Sprite[] m_spriteSkillShutter = new Sprite[4];
    ///	タップ、フリックの歓唱.
    public Sprite[] m_spriteBreakShutter = new Sprite[4];
    public Sprite[] m_spriteSkillBreakShutter = new Sprite[4];

    ///	共鳴演出.
    public Sprite[] m_spriteSkill = new Sprite[5];

    ///	叫んだ数.
    public Sprite[] m_spriteLoveNum = new Sprite[10];

    ///	判定.
    /// 0:Bravo！10 1:Great！8 2:Safe！6 3:Bad！3 4:Boo……0	5:共鳴回収できた	共鳴回収できなかった.
    public Sprite[] m_spriteResultEffect = new Sprite[5];

    ///	スライドラインのスプライト.
    public Sprite[] m_spriteConnectLine0 = new Sprite[2];
    public Sprite[] m_spriteConnectLine1 = new Sprite[2];
    public Sprite[] m_spriteConnectLine2 = new Sprite[2];
    /// <summary>
    /// index chooses one of the three arrays and type chooses the element within it; any other
    /// index falls back to the first sprite of m_spriteConnectLine0.
    /// </summary>
    public Sprite GetSpriteConnectLine(int type, int index)
    {
      switch (index) {
        case 0: return this.m_spriteConnectLine0[type];
        case 1: return this.m_spriteConnectLine1[type];
        case 2: return this.m_spriteConnectLine2[type];
      }
      return this.m_spriteConnectLine0[0];
    }

    public Sprite GetTapResultEffect(MusicalData.NoteResult result, bool isBreakSuccess)
    {
      if(isBreakSuccess) {
        return m_spriteResultEffect[5];
      }
      // Each listed result maps to indices 0 to 4 in the order given in the field comment, and a
      // result not listed gets the BOO sprite at index 4.
      switch (result) {
        case MusicalData.NoteResult.BRAVO: return m_spriteResultEffect[0];
        case MusicalData.NoteResult.GREAT: return m_spriteResultEffect[1];
        case MusicalData.NoteResult.SAFE: return m_spriteResultEffect[2];
        case MusicalData.NoteResult.BAD: return m_spriteResultEffect[3];
        case MusicalData.NoteResult.BOO: return m_spriteResultEffect[4];
      }
      return m_spriteResultEffect[4];
    }
  }
}
