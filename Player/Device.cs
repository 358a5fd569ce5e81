// The touch screen and keyboard (a device, not rebuilt): each line of the Player's standard input is what a user does
// on the open scene. PATH names a shown object by the end of its path ("InfoDialogBase/DecideBtn"); "#N" after it
// picks the Nth (from 0) of several.
//   Method [ARG]        the button's handler, on every shown object that has it public; ARG, for a handler without a
//                       parameter, names the button pressed (a path under that object), which a hidden or switched-off
//                       button ignores, as does a place the scene lacks (the path but the button); none pressed, it says so
//   @PATH [Method [ARG]] NGUI's click on that object (press, release, OnClick), or one handler of it, of any access
//   type PATH [TEXT]    the text typed into that input, then the keyboard's enter (its onSubmit)
//   press [PATH]        the finger down on that object (or the screen's centre); drag DX DY: moved by so many
//                       screen pixels (right, up); release [PATH]: lifted (over PATH: dropped on it)
//   slide PATH VALUE    a slider moved to VALUE (0..1); toggle PATH [on|off]: a switch set (flipped)
//   gui TEXT            the immediate-mode GUI button showing TEXT clicked (a developer scene's OnGUI buttons)
//   guitype LABEL TEXT  TEXT typed into the immediate-mode text field shown after the label LABEL
// ARG is taken as the handler's parameter is: text, a number, true/false, an enum's name, or a PATH for an object.
// While a handler runs, UICamera.hoveredObject and UIButton.current are the button pressed, as NGUI sets them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Device
{
	static GameObject s_pressed;

	public static void Line(string line)
	{
		string[] word = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		string rest = word.Length > 1 ? line.Trim().Substring(word[0].Length).Trim() : null;
		GameObject at = word.Length > 1 && Array.IndexOf(new[] { "type", "press", "release", "slide", "toggle" }, word[0]) >= 0 ? Find(word[1]) : null;
		switch (word[0])
		{
			case "type":
				if (at == null) return;
				UIInput input = at.GetComponent<UIInput>();
				input.value = word.Length > 2 ? word[2] : "";
				EventDelegate.Execute(input.onSubmit);
				return;
			case "press":   // on the object's screen point; the centre where the camera cannot map it (at its own place)
				Vector2 point = at == null ? new Vector2(float.NaN, 0f) : (Vector2)Camera.main.WorldToScreenPoint(at.transform.position);
				Input.Press(float.IsNaN(point.x) ? new Vector2(Screen.width / 2, Screen.height / 2) : point);
				s_pressed = at ?? UICamera.fallThrough;
				if (s_pressed != null) s_pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				return;
			case "drag":   // the finger, down, moved by DX DY screen pixels; NGUI's OnDrag to the object pressed
				Vector2 from = Input.mousePosition;
				Input.Move(from + new Vector2(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture)));
				if (s_pressed != null) s_pressed.SendMessage("OnDrag", (Vector2)Input.mousePosition - from, SendMessageOptions.DontRequireReceiver);
				return;
			case "release":   // over an object: NGUI's OnDrop there, with the object pressed
				Input.Release();
				if (at != null && s_pressed != null) at.SendMessage("OnDrop", s_pressed, SendMessageOptions.DontRequireReceiver);
				if (s_pressed != null) s_pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				s_pressed = null;
				return;
			case "slide":
				if (at != null) at.GetComponent<UIProgressBar>().value = float.Parse(word[2], CultureInfo.InvariantCulture);
				return;
			case "toggle":
				if (at == null) return;
				UIToggle toggle = at.GetComponent<UIToggle>();
				toggle.value = word.Length > 2 ? word[2] == "on" : !toggle.value;
				return;
			case "gui":
				Host.ClickGui(rest);
				return;
			case "guitype":
				Host.TypeGui(word[1], word.Length > 2 ? word[2] : "");
				return;
		}
		if (word[0].StartsWith("@"))
		{
			GameObject button = Find(word[0].Substring(1));
			if (button == null) return;
			if (word.Length == 1)
			{
				UICamera.hoveredObject = button;
				foreach (object message in new object[] { true, false })
					button.SendMessage("OnPress", message, SendMessageOptions.DontRequireReceiver);
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			else Press(button, button, word[1], word.Length > 2 ? word[2] : null, true);
			return;
		}
		GameObject[] targets = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(mb => Methods(mb, word[0], false).Any()).Select(mb => mb.gameObject).Distinct().ToArray();
		if (targets.Length == 0) Debug.LogError("tap " + word[0] + ": no object of the open scene has it");
		bool pressed = false;
		foreach (GameObject go in targets)
		{
			// ARG, for a handler without a parameter, is the button pressed: a path under its object, in a place (all the
			// path but the button) that the scene holds.
			bool named = rest != null && go.GetComponents<MonoBehaviour>().SelectMany(mb => Methods(mb, word[0], false)).All(m => m.GetParameters().Length == 0);
			GameObject button = go;
			if (named)
			{
				int cut = rest.LastIndexOf('/');
				Transform place = go.transform;
				if (cut >= 0) foreach (string part in rest.Substring(0, cut).Split('/')) place = place?.Cast<Transform>().FirstOrDefault(t => t.name == part);
				button = place?.Find(rest.Substring(cut + 1))?.gameObject;
			}
			if (button == null || !button.activeInHierarchy) continue;
			Press(go, button, word[0], named ? null : rest, false);
			pressed = true;
		}
		if (targets.Length > 0 && !pressed) Debug.LogError("tap " + line.Trim() + ": nothing shown there");
	}

	// The shown object whose path ends with PATH ("#N": the Nth of those); none, with a line saying why, else.
	public static GameObject Find(string path)
	{
		int pick = 0, hash = path.LastIndexOf('#');
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out pick)) path = path.Substring(0, hash);
		GameObject[] found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => ("/" + PathOf(t)).EndsWith("/" + path)).Select(t => t.gameObject).ToArray();
		if (pick < found.Length && (found.Length == 1 || hash > 0)) return found[pick];
		Debug.LogError("tap " + path + ": " + (found.Length == 0 ? "nothing shown there" : found.Length + " objects there, pick one with #N"));
		return null;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static MethodInfo[] Methods(MonoBehaviour mb, string name, bool anyAccess)
	{
		return mb.GetType().GetMethods(anyAccess ? Any : BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == name).ToArray();
	}

	// The handler on go, with the button as NGUI's click sets it (and its press animation's tween as UITweener.current,
	// where a handler reads where the animation ended).
	static void Press(GameObject go, GameObject button, string method, string arg, bool anyAccess)
	{
		UITweener was = UITweener.current;
		UIButton wasButton = UIButton.current;
		UIButtonCustom wasCustom = UIButtonCustom.current;
		if ((button != go || anyAccess) && button.GetComponents<UIButton>().Any(b => !b.isEnabled)) return;   // a button switched off
		UICamera.hoveredObject = button;
		if (button != go || anyAccess)
		{
			UITweener.current = button.transform.Find("Press")?.GetComponent<TweenScale>() ?? was;
			UIButton.current = button.GetComponents<UIButton>().FirstOrDefault() ?? button.GetComponent<UIButtonCustom>();
			UIButtonCustom.current = UIButton.current as UIButtonCustom;
		}
		try
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Methods(mb, method, anyAccess).FirstOrDefault(h => Takes(h, arg));
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Select((p, i) => i == 0 && arg != null ? Value(p.ParameterType, arg) : p.DefaultValue).ToArray();
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException, mb); }
			}
		}
		finally
		{
			UITweener.current = was;
			UIButton.current = wasButton;
			UIButtonCustom.current = wasCustom;
		}
	}

	// A handler takes ARG as its one parameter, or takes nothing (its parameters optional) when there is none.
	static bool Takes(MethodInfo m, string arg)
	{
		ParameterInfo[] ps = m.GetParameters();
		return arg == null ? ps.All(p => p.IsOptional) : ps.Length > 0 && ps.Skip(1).All(p => p.IsOptional);
	}

	static object Value(Type type, string arg)
	{
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg, true);
		if (type == typeof(GameObject)) return Find(arg);
		if (typeof(Component).IsAssignableFrom(type)) return Find(arg)?.GetComponent(type);
		return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
	}
}
