// Stand-in for the Oculus Platform SDK (Oculus.Platform, .Models): no Oculus runtime, so the entitlement check
// always fails (its callback runs on the next frame) and achievement requests never answer.
using System;
using System.Collections.Generic;
using UnityEngine;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    public static class Core
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Only sets the flag and ignores appId; the real Core.Initialize sets up the platform
        /// connection for the given app id.
        /// </summary>
        public static void Initialize(string appId = null)
        {
            IsInitialized = true;
        }
    }

    public static class CAPI
    {
        /// <summary>
        /// Always en_US here; the real call returns the signed-in user's locale.
        /// </summary>
        public static string ovr_GetLoggedInUserLocale()
        {
            return "en_US";
        }
    }

    public abstract class Message
    {
        public bool IsError { get; protected set; }
    }

    public abstract class Message<T> : Message
    {
        public T Data { get; protected set; }
    }

    class FailedMessage : Message
    {
        public FailedMessage()
        {
            IsError = true;
        }
    }

    public class Request
    {
        public Request OnComplete(Action<Message> callback)
        {
            if (failsNextFrame && callback != null)
            {
                Action<float> once = null;
                once = dt =>
                {
                    EngineLoop.PreUpdate -= once;
                    callback(new FailedMessage());
                };
                EngineLoop.PreUpdate += once;
            }
            return this;
        }

        internal bool failsNextFrame;
    }

    public sealed class Request<T> : Request
    {
        public Request<T> OnComplete(Action<Message<T>> callback)
        {
            return this;
        }
    }

    public static class Entitlements
    {
        public static Request IsUserEntitledToApplication()
        {
            return new Request { failsNextFrame = true };
        }
    }

    public static class Achievements
    {
        public static Request<AchievementUpdate> AddCount(string name, ulong count)
        {
            return new Request<AchievementUpdate>();
        }

        public static Request<AchievementUpdate> AddFields(string name, string fields)
        {
            return new Request<AchievementUpdate>();
        }

        public static Request<AchievementUpdate> Unlock(string name)
        {
            return new Request<AchievementUpdate>();
        }

        public static Request<AchievementProgressList> GetAllProgress()
        {
            return new Request<AchievementProgressList>();
        }
    }
}

namespace Oculus.Platform.Models
{
    public class AchievementUpdate
    {
    }

    public class AchievementProgress
    {
        public string Name { get; internal set; }
        public bool IsUnlocked { get; internal set; }
    }

    public class AchievementProgressList : List<AchievementProgress>
    {
    }
}
