// Stand-in for the 1758 sign-in, billing and share SDK (its Java class MewUnityToAndroid, which E758SDKController calls):
// it answers as the SDK does, by calling the callbacks of the scene's E758SDKController object by name.
using System;
using UnityEngine;

namespace E758
{
	public class MewUnityToAndroid : AndroidJavaObject
	{
		public const string ClassName = "jp.co.obtetra.sdk.MewUnityToAndroid";

		/// <summary>The signed-in user: the setting E758_USER of the environment, else "player".</summary>
		public static string UserName = Environment.GetEnvironmentVariable("E758_USER") ?? "player";

		/// <summary>What a purchase answers: unpaid. Only a test's own call sets another answer.</summary>
		public static string PurchaseAnswer = "{\"status\":\"0\"}";

		public override void Call(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "Login_1758":
					Answer("LoginCallback", "{\"pay\":\"1\",\"username\":\"" + UserName + "\"}");
					break;
				case "buy_1758":
					Answer("PurchaseCallback", PurchaseAnswer);
					break;
				case "share_1758":
				case "LineShare_1758":
					Answer("FBShareOk", "");
					break;
			}
		}

		static void Answer(string callback, string info)
		{
			GameObject controller = GameObject.Find("E758SDKController");
			if (controller != null)
				controller.SendMessage(callback, info);
		}
	}
}
