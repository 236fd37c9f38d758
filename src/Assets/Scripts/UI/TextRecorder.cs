using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Records what the terminal shows, one colour character per cell for every redrawn frame, and
    /// writes the frames in the layout APPplayrecordedtext plays back: a binary-serialized string
    /// record holding the frames' JSON. Files go to the user data folder, RecordedText/[name].bytes.
    /// </summary>
    public class TextRecorder : MonoBehaviour
    {
        private string fileName = "RecordedText";

        private readonly List<TextFrame> frames = new List<TextFrame>();

        private bool recording;

        private int lastFrameVersion = -1;

        public void SetFileName(string name)
        {
            fileName = name;
        }

        public void StartRecording()
        {
            frames.Clear();
            lastFrameVersion = -1;
            recording = true;
        }

        public void EndRecording()
        {
            if (!recording)
            {
                return;
            }
            recording = false;

            string path = Path.Combine(Path.Combine(Application.persistentDataPath, "RecordedText"), fileName + ".bytes");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (BinaryWriter writer = new BinaryWriter(File.Create(path), Encoding.UTF8))
            {
                writer.Write((byte)0);
                writer.Write(1);
                writer.Write(-1);
                writer.Write(1);
                writer.Write(0);
                writer.Write((byte)6);
                writer.Write(1);
                writer.Write(JsonConvert.SerializeObject(frames));
                writer.Write((byte)11);
            }
            Debug.Log("Recorded " + frames.Count + " text frames to " + path);
        }

        private void LateUpdate()
        {
            SHGUI gui = SHGUI.Instance;
            if (!recording || gui == null || gui.FrameVersion == lastFrameVersion)
            {
                return;
            }
            lastFrameVersion = gui.FrameVersion;

            StringBuilder colors = new StringBuilder(gui.resolutionX * gui.resolutionY);
            for (int y = 0; y < gui.resolutionY; y++)
            {
                for (int x = 0; x < gui.resolutionX; x++)
                {
                    colors.Append(gui.GetVisibleColor(x, y));
                }
            }
            frames.Add(new TextFrame { color = colors.ToString() });
        }
    }
}
