// Every SceneCtrlBase screen (present box, theatre, backstage, events …): its scene task
// runs through UpdateSystemCtrl (init once, update until it answers true, term once), and its request through
// RequestSystemCtrl: the connecting layer shows while the request is out, the callback runs only after the
// request has ended, and the same request is refused while one is out.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UpdateSystemCtrlTests
{
	class ProbeScene : SceneCtrlBase
	{
		public readonly List<string> log = new List<string>();
		public int updates = 3;
		protected override void OnInitScene() { log.Add("init"); }
		protected override void OnRequestScene() { log.Add("request"); MonoSingleton<RequestManager>.GetInstance().setRequest("Probe", true); }
		protected override void OnFinishedRequestScene() { log.Add("callback"); }
		protected override bool OnUpdateScene() { log.Add("update"); return --updates == 0; }
		protected override void OnTermScene() { log.Add("term"); }
		public bool RequestAgain() { return Request(OnRequestScene, OnFinishedRequestScene); }
	}

	[Fact]
	public void SceneTaskRunsInOrderAndTheRequestCallbackWaitsForTheRequest()
	{
		Frames.Reset();
		GameObject go = new GameObject("SceneCtrl");
		go.SetActive(false);
		ProbeScene scene = go.AddComponent<ProbeScene>();
		scene.connectingLayer = new GameObject("Connecting").transform;
		go.SetActive(true);

		Frames.Step(10);
		Assert.Equal(new[] { "init", "update", "request", "update", "update", "term" }, scene.log);
		Assert.True(scene.connectingLayer.gameObject.activeSelf);
		Assert.False(scene.RequestAgain());

		MonoSingleton<RequestManager>.GetInstance().setRequest("Probe", false);
		Frames.Step(3);
		Assert.Equal("callback", scene.log[scene.log.Count - 1]);
		Assert.Single(scene.log.FindAll(s => s == "callback"));
		Assert.False(scene.connectingLayer.gameObject.activeSelf);
		Assert.True(scene.RequestAgain());
	}
}
