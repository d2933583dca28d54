using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Cryptolense.Json;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;
using LicenseServer;
using Plugins.Spaghetti.GalreVik.Demo;
using Plugins.Spaghetti.GalreVik.Util.Licensing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J1: log in with a licence key through Cryptolens (a refusing replacement); J2: what the licence gates.
	public class LicensingTests : IDisposable
	{
		readonly RefusingLicenseServer server = new RefusingLicenseServer();
		readonly DiContainer container;
		static readonly DeviceId Here = new DeviceId("02FC00000001");

		public LicensingTests()
		{
			Environment.SetEnvironmentVariable("GALMENO_CRYPTOLENS_API", server.Address);
			container = TestScene.Start();
		}

		public void Dispose()
		{
			server.Dispose();
			TestScene.Clear();
		}

		static T Await<T>(UniTask<T> task)
		{
			var t = task.AsTask();
			for (var until = DateTime.Now.AddSeconds(10); !t.IsCompleted && DateTime.Now < until; Thread.Sleep(1))
				EngineLoop.RunFrame();
			return t.Result;
		}

		[Fact]
		public void AKeyTypedInTheLoginWindowIsRefusedByTheServer()
		{
			var window = GameObject.Find("Login");
			var panel = window.transform.Find("ErrorPanel").gameObject;
			var logs = new List<string>();
			var log = Debug.LogHandler;
			Debug.LogHandler = (type, text) => logs.Add(text);
			try
			{
				EngineLoop.RunFrame();
				Assert.False(panel.activeSelf);
				window.transform.Find("keyField").GetComponent<InputField>().text = "ABCD-EFGH";
				ExecuteEvents.Execute(window.transform.Find("loginButton").gameObject, new PointerEventData(EventSystem.current),
					ExecuteEvents.pointerClickHandler);
				for (var until = DateTime.Now.AddSeconds(10); !panel.activeSelf && DateTime.Now < until; Thread.Sleep(1))
					EngineLoop.RunFrame();
			}
			finally
			{
				Debug.LogHandler = log;
			}
			Assert.True(panel.activeSelf);
			Assert.Equal(1, server.Requests);
			Assert.Contains("/api/key/GetKey?", server.LastRequest);
			Assert.Contains("Key=ABCD-EFGH", server.LastRequest);
			Assert.Contains("Failed to login:Key was not found.", logs);
			Assert.Equal(LicenseType.Blocked, container.Resolve<License>().Type);
		}

		[Fact]
		public void AnUnreachableServerIsAnError()
		{
			Environment.SetEnvironmentVariable("GALMENO_CRYPTOLENS_API", "http://127.0.0.1:1/api/");
			Assert.Equal(Result.Error, Await(container.Resolve<CryptolenseApi>().GetKey(new CryptolenseSerial("ABCD"))).Result);
		}

		[Theory]
		[InlineData(true, false, true, 30, Result.Failure, LicenseType.Blocked, KeyRegisteredState.Blocked)]
		[InlineData(false, true, true, 30, Result.Success, LicenseType.DemoVersion, KeyRegisteredState.Registered)]
		[InlineData(false, false, true, 30, Result.Success, LicenseType.FullVersion, KeyRegisteredState.Registered)]
		[InlineData(false, false, false, 30, Result.Failure, LicenseType.DemoVersion, KeyRegisteredState.NotRegistered)]
		[InlineData(false, false, true, -1, Result.Failure, LicenseType.DemoVersion, KeyRegisteredState.TimeUp)]
		public void TheKeysStateDecidesTheLicence(bool block, bool trial, bool registeredHere, int expiresInDays,
			Result result, LicenseType type, KeyRegisteredState state)
		{
			var info = new CryptolenseKeyInformation
			{
				Key = "ABCD", Block = block, IsTrialKey = trial, Period = 30, MaxNoOfMachines = 2,
				Created = DateTime.Now.AddDays(-1), Expires = DateTime.Now.AddDays(expiresInDays),
				ActivatedMachines = new List<ActivatedMachineData>
				{
					new ActivatedMachineData { Mid = registeredHere ? Here.MachineId : "0A0B0C0D0E0F", Time = DateTime.Now.AddDays(-1) }
				},
			};
			var key = new CryptolenseKey(info, Here);
			var login = new LoginResult(key, Here);
			Assert.Equal((result, type, state), (login.Result, login.LicenseType, key.RegistrationState));
			Assert.Equal(block ? LicenseType.Blocked : trial ? LicenseType.DemoVersion : LicenseType.FullVersion,
				KeyVerificator.GetLicenseType(info));
		}

		[Fact]
		public void ADemoDisablesTheProjectButtons()
		{
			container.Resolve<License>().BlockLicense(); // as a refused login leaves it (an earlier test's full licence lives on in the project context)
			TestScene.Start();
			Assert.False(GameObject.Find("LoadSceneUI/LoadProjectButton").GetComponent<Button>().interactable);
			Assert.False(GameObject.Find("LoadSceneUI/CreateProjectButton").GetComponent<Button>().interactable);
		}
	}
}
