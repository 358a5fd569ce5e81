// Theatre harvest: after a fruit is taken, the visitor's VisitorAction runs its named list of extra
// actions one after another (the move effect starts alongside the next one rather than being waited for), then
// tells the visitor once with OnTweenListActionFinish, which the harvest waits for before it returns to the theatre.
// A name with no list finishes at once, so the harvest does not wait forever.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VisitorActionTests
{
	// Stands where VisitorMain is on the visitor: it takes the messages the actions send.
	class Visitor : MonoBehaviour
	{
		public readonly List<string> log = new List<string>();
		void Quaked() { log.Add("quaked"); }
		void Flipped() { log.Add("flipped, effect " + GetComponent<VisitorMoveEffectUpdate>().enabled); }
		void OnTweenListActionFinish() { log.Add("finish, effect " + GetComponent<VisitorMoveEffectUpdate>().enabled); }
	}

	static ExtraActionParam Step(ExtraActionParam.WORK_TYPE type, int frame, float spd, params string[] callbacks)
	{
		return new ExtraActionParam { workType = type, frame = frame, spd = spd, addPos = new Vector3(0f, 10f, 0f), callbacks = callbacks };
	}

	[Fact]
	public void ActionsRunInOrderAndTheVisitorIsToldOnce()
	{
		Frames.Reset();
		Frames.Step(1);
		Singleton<YmCmnLib>.GetInstance().Update();   // one count per frame, as the theatre's frame sets it
		Singleton<TheaterComponent>.GetInstance().Init();
		Singleton<TheaterComponent>.GetInstance().activeVisitorList.Add(null);

		// theatre layer / seat / visitor, and the layer's particle pool the move effect uses
		GameObject layer = new GameObject("VisitorLayer");
		GameObject particles = new GameObject("EffectParticle");
		particles.transform.parent = layer.transform;
		particles.AddComponent<NGUIParticlePool>().pool = new GameObject[0];
		GameObject seat = new GameObject("Seat");
		seat.transform.parent = layer.transform;
		GameObject go = new GameObject("Visitor_0");
		go.transform.parent = seat.transform;
		Visitor visitor = go.AddComponent<Visitor>();
		go.AddComponent<VisitorMoveEffectUpdate>().enabled = false;
		VisitorAction action = go.AddComponent<VisitorAction>();
		action.actionList = new[]
		{
			new VisitorActionList
			{
				name = "normal",
				actions = new[]
				{
					Step(ExtraActionParam.WORK_TYPE.QUAKE, 5, 0.5f, "Quaked"),
					Step(ExtraActionParam.WORK_TYPE.MOVE_EFFECT_ON, 0, 0f),
					Step(ExtraActionParam.WORK_TYPE.SCALE_FLIP, 0, 0.5f, "Flipped"),
					Step(ExtraActionParam.WORK_TYPE.MOVE_EFFECT_OFF, 0, 0f),
				},
			},
		};

		action.ExecAction("normal");
		Assert.True(action.IsExec());
		Assert.True(Frames.StepUntil(() => visitor.log.Count == 3, 2));
		Frames.Step(30);
		Assert.Equal(new[] { "quaked", "flipped, effect True", "finish, effect False" }, visitor.log);

		// the next harvest: a visitor with no list for its kind is done at once
		action.FinishAction();
		Frames.Step(1);
		Assert.False(action.IsExec());
		Assert.Empty(go.GetComponents<ExtraAction>());
		visitor.log.Clear();
		action.ExecAction("rare");
		Assert.Equal(new[] { "finish, effect False" }, visitor.log);
	}
}
