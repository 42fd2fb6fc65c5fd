using UnityEngine;
using iGUI;
using Hive;
using Hive.Logging;
using CommonLogger;
using ClientFacingResourceProtos;
using Protos;

public class LevelUpScreenState : ScreenState<LevelUpScreenView>
{
	/// <summary>
	/// The level-up screen is reported as usable before login.
	/// </summary>
	public override bool IsPreLogin()
	{
		return true;
	}
}
