/*
 * Runs the web-service chain against the test server. Managers builds a root holding the given
 * components and points any Backend at Web.Url; one test expects ModelTest's answer in the log,
 * the other a failing friends request reaching only OnError.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Player.SceneKit;

// The web service chain (ModelAction, Backend, SecurityUtil).
public class ServiceTests : GameTest
{
	GameObject Managers(params System.Type[] types)
	{
		var managers = Root("Managers", types);
		// The null-conditional skips the URL list when Backend isn't among the types.
		managers.GetComponent<Backend>()?.Set("urls", new List<string> { Web.Url });
		return managers;
	}

	[Fact]
	public void TestActionReachesTheServiceAndItsAnswerComesBack()
	{
		Managers(typeof(Backend), typeof(ModelTest));

		Assert.True(RunUntil(() => Logged("GOT: ").Count > 0));
		Assert.Equal("Tester", Logged("GOT: ")[0].text);
	}

	[Fact]
	public void FailingActionReachesOnErrorOnly()
	{
		Managers(typeof(Backend));
		// The request is built only after Backend.instance exists.
		RunUntil(() => Backend.instance != null);
		bool failed = false, answered = false;

		new UserModel { id = 424242 }.GetFriends.Call().OnTextResponse(t => answered = true).OnError(() => failed = true);

		Assert.True(RunUntil(() => failed));
		Assert.False(answered);
	}
}
