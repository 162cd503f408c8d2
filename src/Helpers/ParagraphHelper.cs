/*
 * Turns blocks of a rich-text JSON document into Xamarin.Forms views. Plain blocks become Labels
 * sized by their heading type, and blocks carrying an entity become a Label with a tappable link
 * or an Image loaded from a URI. The classes at the top mirror the JSON shape: blocks with
 * offset-and-length style and entity ranges, plus an entity map keyed by number. ParagraphHelper
 * keeps static list state between calls, so blocks should be parsed one after another in document
 * order.
 */
using MitaDex.Elements;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex.Helpers
{
    public class Text
    {
        public List<Block> blocks { get; set; }

        public Dictionary<int, Entity> entityMap { get; set; }
    }

    public class Block
    {
        public string key { get; set; }
        public string text { get; set; }
        public string type { get; set; }
        public int depth { get; set; }
        public List<InlineStyleRange> inlineStyleRanges { get; set; }
        public List<EntityRange> entityRanges { get; set; }
        public Alignment data { get; set; }
    }

    public class InlineStyleRange : IRange
    {
        public string style { get; set; }
        public int offset { get; set; }
        public int length { get; set; }
    }

    public class EntityRange : IRange
    {
        public int key { get; set; }
        /// <summary>
        /// offset and length are used as Substring arguments on Block.text, so offset plus length
        /// must not pass the text's length or Substring throws.
        /// </summary>
        public int offset { get; set; }
        public int length { get; set; }
    }

    public class Alignment
    { 
        /// <summary>
        /// Maps the hyphenated JSON key text-align, which is not a legal C# name, onto textAlign.
        /// </summary>
        [JsonProperty("text-align")]
        public string textAlign { get; set; }        
    }

    public class Entity
    {
        public string type { get; set; }
        public string mutability { get; set; }
        public EntityData data { get; set; }
    }

    public class EntityData
    {
        public string url { get; set; }
        public string targetOption { get; set; }
        public string height { get; set; }
        public string width { get; set; }
        public string src { get; set; }
    }

    public static class ParagraphHelper
    {
        private static bool isUnOrderedList = false;
        private static int orderedListCount = 0;
        public static View parseBlockToText(Block block)
        {
            Label label = new Label();
            try
            {
                label.Margin = new Thickness(0);
                label.Padding = new Thickness(0);

                // Any block other than an ordered-list item resets the counter, so it counts a run
                // of consecutive ordered items. Three in a row leave it at 3, and the next
                // paragraph sets it back to 0 before applyType runs.
                if (!block.type.Equals("ordered-list-item"))
                    orderedListCount = 0; // reset list count

                applyType(ref label, block.type);
                applyInlineStyle(ref label, block.inlineStyleRanges, block.text);
            }
            catch (System.Exception e)
            {
                // Errors, such as null inlineStyleRanges reaching OrderBy, are traced, and the
                // label is still returned with whatever was applied before the failure.
                App.Trace(e.StackTrace);
            }

            return label;
        }

        /// <summary>
        /// Only the first entity range is used. The block must have at least one range whose key
        /// exists in entityMap, since First and the dictionary indexer run outside the try and
        /// throw otherwise. Entity types other than LINK and IMAGE give null, and this overload
        /// never resets orderedListCount.
        /// </summary>
        public static View parseBlockToText(Block block, Dictionary<int, Entity> entityMap)
        {
            var entity = entityMap[block.entityRanges.First().key];

            if (entity.type.Equals("LINK"))
            {
                var label = new Label();
                try
                {
                    label.Margin = new Thickness(0);
                    label.Padding = new Thickness(0);


                    applyType(ref label, block.type);

                    // Do this if hyperlink is the whole paragraph mark
                    if (block.entityRanges.First().offset == 0 && block.entityRanges.First().length == block.text.Length)
                    {
                        // The label is styled as a link as a whole, and a tap opens the entity's
                        // url through Launcher.
                        label.TextDecorations = TextDecorations.Underline;
                        label.TextColor = Color.Blue;
                        label.GestureRecognizers.Add(new TapGestureRecognizer()
                        {
                            Command = new Command(async () => await Launcher.OpenAsync(entity.data.url))
                        });
                    }
                    // else do this:
                    else
                    {
                        // The text is split into three spans around the link. For "Go to site now"
                        // with offset 6 and length 4, the spans are "Go to ", the HyperlinkSpan
                        // "site" and " now".
                        label.FormattedText = new FormattedString();

                        label.FormattedText.Spans.Add(new Span()
                        {
                            Text = block.text.Substring(0, block.entityRanges.First().offset)
                        });

                        label.FormattedText.Spans.Add(new HyperlinkSpan()
                        {
                            Text = block.text.Substring(block.entityRanges.First().offset, block.entityRanges.First().length),
                            Url = entity.data.url
                        });

                        label.FormattedText.Spans.Add(new Span()
                        {
                            Text = block.text.Substring(block.entityRanges.First().offset + block.entityRanges.First().length)
                        });
                    }
                }
                catch (System.Exception e)
                {
                    App.Trace(e.StackTrace);
                }

                return label;
            }
            else if (entity.type.Equals("IMAGE"))
            {
                var image = new Image();

                // src must be an absolute URI string; the Uri constructor throws otherwise, and
                // this branch has no try.
                image.Source = ImageSource.FromUri(new System.Uri(entity.data.src));
 
                return image;
            }

            return null;
        }

        /// <summary>
        /// header-one through header-six map onto the Title, Large, Medium, Default, Small and
        /// Micro named sizes. List types only update the static state, and list and unknown types
        /// leave the font size unchanged.
        /// </summary>
        public static void applyType(ref Label label, string type)
        {
            isUnOrderedList = false;

            switch (type)
            {
                case "ordered-list-item":
                    orderedListCount++;
                    break;
                case "unordered-list-item":
                    isUnOrderedList = true;
                    break;
                case "header-one":
                    label.FontSize = Device.GetNamedSize(NamedSize.Title, label);
                    break;
                case "header-two":
                    label.FontSize = Device.GetNamedSize(NamedSize.Large, label);
                    break;
                case "header-three":
                    label.FontSize = Device.GetNamedSize(NamedSize.Medium, label);
                    break;
                case "header-four":
                    label.FontSize = Device.GetNamedSize(NamedSize.Default, label);
                    break;
                case "header-five":
                    label.FontSize = Device.GetNamedSize(NamedSize.Small, label);
                    break;
                case "header-six":
                    label.FontSize = Device.GetNamedSize(NamedSize.Micro, label);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lengths sharing an offset are grouped into one dictionary entry whose value is a JSON
        /// array. Ranges (0,5), (0,3) and (4,2) sort to (0,3), (0,5), (4,2) and give {0: "[3,5]",
        /// 4: "[2]"}. The list of seen offsets keeps Add from throwing on a repeated key.
        /// </summary>
        public static void applyInlineStyle(ref Label label, List<InlineStyleRange> inlineStyleRanges, string text)
        {
            label.Text = text + "\n";

            //sort list ascending by offset then by length
            inlineStyleRanges = inlineStyleRanges.OrderBy(r => r.offset).ThenBy(r => r.length).ToList();

            List<int> list = new List<int>();
            var OffsetsAndLengths = new Dictionary<int, string>();

            //create dictionary with all ranges and list all styles that have same offset
            foreach (var style in inlineStyleRanges)
            {
                var ranges = inlineStyleRanges.Where(r => r.offset == style.offset).ToList();
                if (!list.Contains(style.offset))
                {
                    OffsetsAndLengths.Add(ranges.FirstOrDefault().offset, JsonConvert.SerializeObject(ranges.Select(r => r.length)));
                    list.Add(style.offset);
                }
            }

            SeparateRanges(ref OffsetsAndLengths);
        }

        /// <summary>
        /// Each offset and length pair becomes a "start;end" string with end = offset + length, so
        /// {0: "[3,5]", 4: "[2]"} yields "0;3", "0;5" and "4;6".
        /// </summary>
        public static List<string> SeparateRanges(ref Dictionary<int, string> RangesOffsets)
        {
            var ranges = new List<string>();

            foreach (var item in RangesOffsets)
            {
                var ListLengths = JsonConvert.DeserializeObject<List<string>>(item.Value);
                foreach (var length in ListLengths)
                {
                    ranges.Add(item.Key.ToString() + ";" + (item.Key + int.Parse(length)).ToString());
                }
            }

            return ranges;
        }
    }
}
