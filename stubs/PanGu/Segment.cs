// Stand-in for the PanGu word segmenter (not served by any registry): only the members that
// ObteLix.O2O calls, handing on to the jieba.NET segmenter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JiebaNet.Segmenter;

namespace PanGu
{
    public class WordInfo
    {
        public string Word;
    }

    public class Segment
    {
        private static JiebaSegmenter segmenter;

        /// <summary>
        /// Loads the dictionaries, once.
        /// </summary>
        public static void Init()
        {
            if (segmenter == null)
            {
                ConfigManager.ConfigFileBaseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
                segmenter = new JiebaSegmenter();
            }
        }

        /// <summary>
        /// The words of the text, blanks and punctuation left out.
        /// </summary>
        public ICollection<WordInfo> DoSegment(string text)
        {
            Init();
            return segmenter.Cut(text ?? "")
                .Where(word => word.Any(char.IsLetterOrDigit))
                .Select(word => new WordInfo { Word = word })
                .ToList();
        }
    }
}
