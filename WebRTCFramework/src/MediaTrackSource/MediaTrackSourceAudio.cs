/*
 * Lazily creates one shared device audio track source and hands it out. GetTrackSource serializes
 * access through the inherited _semaphore and blocks on the async Create. Create returns null
 * instead of throwing when the device source cannot be made.
 */
using Microsoft.MixedReality.WebRTC;
using System.Threading.Tasks;

namespace WebRTCFramework.MediaTrackSource
{
    public class MediaTrackSourceAudio : MediaTrackSourceBase<AudioTrackSource>
    {
        #region AudioTrackSource
        public AudioTrackSource GetTrackSource()
        {
            AudioTrackSource RS = null;
            _semaphore.Wait();
            try
            {
                // When Create returns null, TrackSource stays null, so the next call tries to
                // create the source again.
                if (TrackSource == null)
                    TrackSource = Create().Result;
                RS = TrackSource;
            }
            finally
            {
                _semaphore.Release();
            }
            return RS;
        }
        private async Task<AudioTrackSource> Create()
        {
            AudioTrackSource RS = null;
            try
            {
                // Not resumed on the caller's context, which GetTrackSource blocks on Result.
                DeviceAudioTrackSource audioSource = await DeviceAudioTrackSource.CreateAsync().ConfigureAwait(false);
                RS = audioSource;
            }
            catch (System.Exception)
            {
                RS = null;
            }
            return RS;
        }
        #endregion
    }
}
