/*
 * Keeps one process-wide holder of the screen, camera and audio track sources, so every caller
 * that goes through GetInstance shares the same source objects and therefore the same use counts.
 * The instance is built on first request under a lock, and its constructor creates all three
 * source objects up front.
 */
using Microsoft.MixedReality.WebRTC;
using WebRTCFramework;
using System.Drawing.Imaging;

namespace WebRTCFramework.MediaTrackSource
{
    /// <summary>
    /// 视频轨道资源管理中心
    /// </summary>
    internal class MediaTrackSourceCenter
    {
        /// <summary>
        /// 为保证单例线程安全而准备的
        /// </summary>
        private static readonly object _lock = new object();

        private static MediaTrackSourceCenter _instance;


        /// <summary>
        /// 获取实例，保证是单例
        /// </summary>
        /// <returns></returns>
        public static MediaTrackSourceCenter GetInstance()
        {
            //加锁保证线程安全性
            lock (_lock)
            {
                // Checked inside the lock so two threads asking for the first time at once cannot
                // each build a center with separate sources.
                if (_instance == null)
                {
                    _instance = new MediaTrackSourceCenter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 屏幕轨道对象
        /// </summary>
        private readonly MediaTrackSourceScreen _MediaTrackSourceScreen;
        /// <summary>
        /// 相机轨道对象
        /// </summary>
        private readonly MediaTrackSourceCamera _MediaTrackSourceCamera;
        /// <summary>
        /// 音频轨道对象
        /// </summary>
        private readonly MediaTrackSourceAudio _MediaTrackSourceAudio;
        /// <summary>
        /// 获取屏幕轨道对象
        /// </summary>
        public MediaTrackSourceScreen MediaTrackSourceScreen
        {
            get { return _MediaTrackSourceScreen; }
        }
        /// <summary>
        /// 获取相机轨道对象
        /// </summary>
        public MediaTrackSourceCamera MediaTrackSourceCamera
        {
            // The backing fields are readonly, so these getters return the same objects for the
            // center's whole lifetime.
            get { return _MediaTrackSourceCamera; }
        }
        /// <summary>
        /// 获取音频轨道对象
        /// </summary>
        public MediaTrackSourceAudio MediaTrackSourceAudio
        {
            get { return _MediaTrackSourceAudio; }
        }

        /// <summary>
        /// 构建中心，并且把相应的参数都初始化
        /// </summary>
        public MediaTrackSourceCenter()
        {

            // Constructing the camera source does not open the device; that happens on its first
            // GetTrackSource call.
            _MediaTrackSourceScreen = new MediaTrackSourceScreen();
            _MediaTrackSourceCamera = new MediaTrackSourceCamera();
            _MediaTrackSourceAudio = new MediaTrackSourceAudio();

        }
    }
}
