/*
 * Base for the format-specific players. It owns one ActiveCamera per player, created on the first
 * StartCamera and reused by later plays. It also holds the connection parameters and
 * NoConnectionChecker that subclasses set, and raises state and frame events on the subclass's
 * behalf.
 */
using System;
using Common.Helpers;
using Core.Helpers.Util;
using Brirarel.Models;
using Manager;

namespace Brirarel.VideoPlayer
{
    public abstract class PlayerController
    {
        public abstract void Play(ChannelConnectionParams connectionParams);
        public abstract void Stop();

        public event EventHandler<VideoPlayerState> PlayerStateChanged;
        public event EventHandler<DateTime> FrameReceived;

        protected ActiveCamera Camera;
        protected ChannelConnectionParams ConnectionParams;
        protected NoConnectionChecker NoConnectionChecker;

        /// <summary>
        /// Requires ConnectionParams to be set first; a failure to create or start the camera is
        /// logged rather than thrown.
        /// </summary>
        public void StartCamera()
        {
            try
            {
                if (Camera == null)
                {
                    Camera = new ActiveCamera(ApplicationManager.AudioPlayerKeeper, System.Text.Encoding.ASCII, ApplicationManager.Log, Core.Helpers.SharedLogic.HttpClient);
                }

                Camera.StartReceivingFrames(ConnectionParams);
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "b65ace8c-3633-4746-b5af-f5c17806e7f2", "StartCamera");
            }
        }

        public void StopCamera()
        {
            // Does nothing when no camera has been created yet.
            Camera?.StopReceivingFrames();
        }

        protected void RaisePlayerStateChanged(VideoPlayerState newState)
        {
            PlayerStateChanged?.Invoke(this, newState);
        }

        protected void RaiseFrameReceived(DateTime frameTimestamp)
        {
            FrameReceived?.Invoke(this, frameTimestamp);
        }
    }
}
