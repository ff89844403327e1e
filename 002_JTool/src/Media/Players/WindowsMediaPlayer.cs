/*
 * Adapts a WPF MediaPlayer to the PlayerBase operations. Each command goes through
 * InvokeIfRequired and reports failure by returning false instead of throwing, and the length and
 * position getters return -1 when the player cannot supply a value. InternalOpen waits
 * synchronously: it sets _waitOpen and pumps DoEvents until the MediaOpened or MediaFailed handler
 * clears the flag. A failure also switches the state to Error and raises OnError. Reaching the end
 * stops playback, rewinds to zero and raises completion.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace JTool.Media.Players {
    /// <summary>
    /// <para>Windows.Media.MediaPlayerを微妙にラップしました。</para>
    /// </summary>
    public class WindowsMediaPlayer : PlayerBase {
        //## Non-Public Field ##

        protected bool _waitOpen;
        protected readonly MediaPlayer WMP = new MediaPlayer();

        //## Constructor ##

        public WindowsMediaPlayer() => InitializeMediaPlayer();

        //## Non-Public Method ##

        void InitializeMediaPlayer() {
            WMP.MediaOpened += (t, e) => _waitOpen = false;
            // Clearing _waitOpen here ends the wait loop in InternalOpen, and the Error state set
            // next makes that call return false.
            WMP.MediaFailed += (t, e) => {
                if (_waitOpen) _waitOpen = false;
                ChangeState(PlayerState.Error);
                OnError(new ErrorEventArgs(-1, e.ErrorException.Message));
            };
            // Stopping and rewinding come before the completion event, so handlers of that event
            // see the position at zero.
            WMP.MediaEnded += (t, e) => {
                WMP.Stop();
                SetPosition(0);
                OnPlaybackCompleted(new EventArgs());
            };
        }
        //## Override Method ##

        public override void Dispose() {
            InternalClose();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// NaturalDuration has no time span before media is open, and reading it then throws, so
        /// that case yields -1.
        /// </summary>
        protected override int GetLength() {
            try {
                return (int)WMP.NaturalDuration.TimeSpan.TotalMilliseconds;
            } catch { return -1; }
        }
        protected override int GetPosition() {
            try {
                return (int)WMP.Position.TotalMilliseconds;
            } catch { return -1; }
        }
        /// <summary>
        /// Success means the player has no Source after Close.
        /// </summary>
        protected override bool InternalClose() {
            //! 強制Openするとしばらく処理が止まることあり (コンポネのバグ?)
            try { WMP.InvokeIfRequired(WMP.Close); } catch { return false; }
            return WMP.Source == null;
        }
        protected override bool InternalOpen(string path) {
            try {
                //* 不明だが MediaOpened イベントが待機中に
                //* UIが再生中だと作動しない
                _waitOpen = true;
                ChangeState(PlayerState.Opening);
                WMP.InvokeIfRequired(() => WMP.Open(new Uri(path)));
                // The loop ends only when a media event clears the flag or a call throws. The
                // finally block resets the flag on every exit.
                while (_waitOpen) {
                    ApplicationExtension.DoEvents();
                }
                return WMP.Source != null && State != PlayerState.Error;
            } catch { return false; } finally { _waitOpen = false; }
        }
        protected override bool InternalPause() {
            // Media that cannot pause return false without calling Pause.
            if (!WMP.CanPause) return false;
            try {
                WMP.InvokeIfRequired(WMP.Pause);
            } catch { return false; }
            return true;
        }
        protected override bool InternalPlay() {
            try {
                WMP.InvokeIfRequired(WMP.Play);
            } catch { return false; }
            return true;
        }
        protected override bool InternalStop() {
            try {
                WMP.InvokeIfRequired(WMP.Stop);
            } catch { return false; }
            return true;
        }
        protected override bool SetBalance(double balance) {
            try {
                WMP.InvokeIfRequired(() => WMP.Balance = balance);
            } catch { return false; }
            return true;
        }
        protected override bool SetPosition(int pos) {
            try {
                WMP.InvokeIfRequired(() => WMP.Position = TimeSpan.FromMilliseconds(pos));
            } catch { return false; }
            return true;
        }
        protected override bool SetSpeed(double speed) {
            try {
                WMP.InvokeIfRequired(() => WMP.SpeedRatio = speed);
            } catch { return false; }
            return true;
        }
        protected override bool SetVolume(double vol) {
            try {
                WMP.InvokeIfRequired(() => WMP.Volume = vol);
            } catch { return false; }
            return true;
        }
    }
}
