/*
 * Lays out and tracks the song-mode tabs. Initialize wires each tab to the musical controller's
 * ButtonChangeMode and shows the special, event and extra tabs only when they have content. It
 * packs the visible tabs to the right of the normal tab, widens the background to match, then
 * selects the starting mode. Setting a mode, through the Mode setter or Initialize, redraws each
 * visible tab: the current one loses its click and shows an animated selection background, and a
 * tab shows a new badge when its mode's data reports HasNew.
 */
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// 楽曲選択画面のモードセレクタ制御.
	/// </summary>
	public class SelRhythmModeSelector : MonoBehaviour
	{
		/// <summary>
		/// Both steps are 85, so the background grows by exactly one tab step for each optional tab
		/// shown.
		/// </summary>
		private const int AddingWidthForBg = 85;
		private const float AddingPosXForButton = 85f;

		private MusicalData.Type m_mode;

		public MusicalData.Type Mode
		{
			get { return m_mode; }
			set { SetMode(value); }
		}

		private Transform m_normalButton;
		private Transform m_specialButton;
		private Transform m_eventButton;
		private Transform m_extraButton;

		private UISprite m_bgSprite;

		private void Awake()
		{
			m_normalButton = transform.SafeFind("NormalButton");
			m_specialButton = transform.SafeFind("SpecialButton");
			m_eventButton = transform.SafeFind("EventButton");
			m_extraButton = transform.SafeFind("ExtraButton");
			m_bgSprite = transform.SafeFind("BG").GetSafeComponent<UISprite>();
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public SelRhythmMusicalController m_musicalController;

		/// <summary>
		/// Must run after Awake and before Mode is set, because SetMode reads m_musicalController's
		/// data for the badges.
		/// </summary>
		public void Initialize(SelRhythmMusicalController _musicalController, MusicalData.Type _mode)
		{
			m_musicalController = _musicalController;
			// Example: with a background width of 300, the normal tab at x = -100, and special and
			// extra shown, special lands at -15 and extra at 70, and the width becomes 470.
			var width = m_bgSprite.width;
			var posX = m_normalButton.localPosition.x;

			SetButtonEvent(m_normalButton, MusicalData.Type.NORMAL);

			var isSpecialActive = m_musicalController.m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(MusicalData.Rank.NO) > 0;
			m_specialButton.gameObject.SetActive(isSpecialActive);
			SetButtonEvent(m_specialButton, MusicalData.Type.SPECIAL);
			if (isSpecialActive)
			{
				width += AddingWidthForBg;
				posX += AddingPosXForButton;
				// The x is accumulated from a local position and assigned as a local position.
				m_specialButton.localPosition = new Vector3(posX, m_specialButton.localPosition.y, 0f);
			}

			// The event tab needs an active event whose config type is SCORE; any other event type
			// leaves it hidden.
			var isEvnetActive = EventDataAccessor.Common.isEventEnable && (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
			m_eventButton.gameObject.SetActive(isEvnetActive);
			SetButtonEvent(m_eventButton, MusicalData.Type.EVENT);
			if (isEvnetActive)
			{
				width += AddingWidthForBg;
				posX += AddingPosXForButton;
				m_eventButton.localPosition = new Vector3(posX, m_eventButton.localPosition.y, 0f);
			}

			var isExtraActive = m_musicalController.m_musicalData[MusicalData.Type.EXTRA].getEnableMusicalNum(MusicalData.Rank.NO) > 0;
			m_extraButton.gameObject.SetActive(isExtraActive);
			SetButtonEvent(m_extraButton, MusicalData.Type.EXTRA);
			if (isExtraActive)
			{
				width += AddingWidthForBg;
				posX += AddingPosXForButton;
				m_extraButton.localPosition = new Vector3(posX, m_extraButton.localPosition.y, 0f);
			}

			// Selection is applied after positioning; SetButtonEnable skips tabs left inactive
			// above.
			SetMode(_mode);

			m_bgSprite.width = width;
		}

		/// <summary>
		/// モードボタンを押下した時のイベント.
		/// </summary>
		/// <param name="_button">対象ボタン.</param>
		/// <param name="_mode">対象モード.</param>
		private void SetButtonEvent(Transform _button, MusicalData.Type _mode)
		{
			// Each tab gets its own delegate whose first parameter carries that tab's mode, so one
			// controller method serves all four tabs.
			var onClick = new EventDelegate(m_musicalController, "ButtonChangeMode");
			onClick.parameters[0].obj = new ModeParameter(_mode); // EventDelegate.Parameter's field named ".obj" has a behavior which is different from its semantic.
			_button.GetComponent<UIButtonCustom>().onClick.Add(onClick);
		}

		/// <summary>
		/// モードを切り替え.
		/// </summary>
		/// <param name="_mode">切り替え先のモード.</param>
		private void SetMode(MusicalData.Type _mode)
		{
			m_mode = _mode;

			SetButtonEnable(m_normalButton, MusicalData.Type.NORMAL, MusicalData.Type.NORMAL == _mode);
			SetButtonEnable(m_specialButton, MusicalData.Type.SPECIAL, MusicalData.Type.SPECIAL == _mode);
			SetButtonEnable(m_eventButton, MusicalData.Type.EVENT, MusicalData.Type.EVENT == _mode);
			SetButtonEnable(m_extraButton, MusicalData.Type.EXTRA, MusicalData.Type.EXTRA == _mode);
		}

		/// <summary>
		/// SetMode always leaves _isEnable false. Passing true shows the DisableBg look with clicks
		/// off, whatever _isSelect is.
		/// </summary>
		private void SetButtonEnable(Transform _button, MusicalData.Type _type, bool _isSelect, bool _isEnable = false)
		{
			if (_button.gameObject.activeSelf)
			{
				var button = _button.GetComponent<UIButtonCustom>();
				if (!_isEnable)
				{
					// The selected tab's button is switched off, so pressing the current mode
					// again does nothing.
					button.enabled = (!_isSelect);
					_button.SafeFind("SelectBg").gameObject.SetActive(_isSelect);
					if (_isSelect)
					{
						// Rewinding before playing restarts the scale pop each time the tab
						// becomes selected.
						_button.SafeFind("SelectBg").GetComponent<TweenScale>().ResetToBeginning();
						_button.SafeFind("SelectBg").GetComponent<TweenScale>().PlayForward();
					}
					_button.SafeFind("DisableBg").gameObject.SetActive(false);
				}
				else
				{
					button.enabled = false;
					_button.SafeFind("SelectBg").gameObject.SetActive(false);
					_button.SafeFind("DisableBg").gameObject.SetActive(true);
				}
				SetOption(_button, _type);
			}
		}

		private void SetOption(Transform _button, MusicalData.Type _type)
		{
			var newImage = _button.SafeFind("ButtonImage/LabelMode/SpriteNew");
			newImage.gameObject.SetActive(m_musicalController.m_musicalData[_type].HasNew());
		}
	}

	/// <summary>
	/// モード切り替えパラメータ
	/// </summary>
	public class ModeParameter : Object
	{
			/// <summary>
			/// As a UnityEngine.Object, this wrapper fits the delegate parameter's obj field; the
			/// mode it carries never changes after construction.
			/// </summary>
			private readonly MusicalData.Type m_mode;

			public ModeParameter(MusicalData.Type _mode)
			{
				m_mode = _mode;
			}

			public MusicalData.Type Mode
			{
				get { return m_mode; }
			}
	}
}
