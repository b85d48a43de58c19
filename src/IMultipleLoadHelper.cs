using System;

/// <summary>
/// Queues asset loads and unloads that run one after another.
/// </summary>
public interface IMultipleLoadHelper
{
    /// <summary>
    /// Number of requests waiting to run.
    /// </summary>
    int RequestCount { get; }

    /// <summary>
    /// Queues a load. loaded_callback receives the loaded asset; it may be null when the caller only
    /// wants the asset in memory.
    /// </summary>
    void AddRequest(string path, string extension, string language, Action<UnityEngine.Object> loaded_callback = null);

    /// <summary>
    /// Queues an unload, run in order with the loads.
    /// </summary>
    void AddUnloadRequest(string path, string extension, string language);
}
