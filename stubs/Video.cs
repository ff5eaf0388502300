// Stand-in for video playback (Microsoft.Xna.Framework.Media.Video and VideoPlayer): MonoGame
// DesktopGL cannot play video, so a video is shown as a blank texture for its duration.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
        public TimeSpan Duration { get; internal set; }
        internal Texture2D m_Frame;
    }

    /// <summary>
    /// Reads a video built by the content pipeline: the file name, duration, size, rate and
    /// soundtrack type. The pipeline stores no duration here, so it is then taken from the MP4
    /// file's movie header.
    /// </summary>
    class CVideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader a_Input, Video a_Existing)
        {
            string strFile = a_Input.ReadObject<string>();
            int iDuration = a_Input.ReadObject<int>();
            a_Input.ReadObject<int>();
            a_Input.ReadObject<int>();
            a_Input.ReadObject<float>();
            a_Input.ReadObject<int>();

            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(iDuration);
            string strPath = Path.Combine(AppContext.BaseDirectory, a_Input.ContentManager.RootDirectory, Path.GetDirectoryName(a_Input.AssetName), strFile);
            if (iDuration == 0 && File.Exists(strPath))
                video.Duration = ReadMp4Duration(File.ReadAllBytes(strPath));

            GraphicsDevice device = ((IGraphicsDeviceService)a_Input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            video.m_Frame = new Texture2D(device, 1, 1);
            video.m_Frame.SetData(new[] { Color.Gray });
            return video;
        }

        /// <summary>
        /// The duration in the "mvhd" box: time scale and duration, 32 bits each in version 0,
        /// duration 64 bits in version 1.
        /// </summary>
        static TimeSpan ReadMp4Duration(byte[] a_aData)
        {
            for (int i = 4; i + 36 < a_aData.Length; i++)
            {
                if (a_aData[i] == 'm' && a_aData[i + 1] == 'v' && a_aData[i + 2] == 'h' && a_aData[i + 3] == 'd')
                {
                    bool bLong = a_aData[i + 4] == 1;
                    int iScale = i + (bLong ? 24 : 16);
                    double dScale = ReadBigEndian(a_aData, iScale, 4);
                    double dDuration = ReadBigEndian(a_aData, iScale + 4, bLong ? 8 : 4);
                    return TimeSpan.FromSeconds(dDuration / dScale);
                }
            }
            return TimeSpan.Zero;
        }

        static long ReadBigEndian(byte[] a_aData, int a_iStart, int a_iCount)
        {
            long lValue = 0;
            for (int i = 0; i < a_iCount; i++)
                lValue = (lValue << 8) | a_aData[a_iStart + i];
            return lValue;
        }
    }

    public class VideoPlayer
    {
        static VideoPlayer()
        {
            ContentTypeReaderManager.AddTypeCreator("Microsoft.Xna.Framework.Content.VideoReader", () => new CVideoReader());
        }

        protected Video m_Video;
        protected Stopwatch m_Clock = new Stopwatch();

        public void Play(Video a_Video)
        {
            m_Video = a_Video;
            m_Clock.Restart();
        }

        public void Stop()
        {
            m_Video = null;
            m_Clock.Reset();
        }

        public MediaState State
        {
            get { return (m_Video != null && m_Clock.Elapsed < m_Video.Duration) ? MediaState.Playing : MediaState.Stopped; }
        }

        public Texture2D GetTexture()
        {
            return m_Video == null ? null : m_Video.m_Frame;
        }
    }
}
