using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new scene, an empty Parse server, a new save folder and the shipped configuration.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly Scene Scene;
    private readonly MiscData m_miscData = Configuration.Current.MiscData;

    protected SceneTest()
    {
        ParseServer.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Scene = new Scene();
        Configuration.Current.MiscData = Newtonsoft.Json.JsonConvert.DeserializeObject<MiscData>(Newtonsoft.Json.JsonConvert.SerializeObject(m_miscData));
    }

    public void Dispose()
    {
        EngineHost.ClearScene();
        Configuration.Current.MiscData = m_miscData;
    }

    protected static DailyChallengeManager Daily
    {
        get { return DailyChallengeManager.Instance; }
    }

    protected static StatusModel Status
    {
        get { return SaveData.Instance.StatusModel; }
    }

    protected int Moves(int level)
    {
        return Scene.Levels.GetBoardForLevelIndex(level).m_ruleData.m_numberOfMoves;
    }

    protected static ZalviZo.UIPopUp Show(GameObject prefab, ZalviZo.UIPopupData data = null)
    {
        return ZalviZo.UIPopupManager.Instance.DisplayPopup(prefab, data ?? new ZalviZo.UIPopupData());
    }

    protected static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    /// <summary>
    /// What every active text mesh of that name shows, in the order they were made.
    /// </summary>
    protected static IEnumerable<string> Texts(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.name == name).Select(t => t.text);
    }
}
