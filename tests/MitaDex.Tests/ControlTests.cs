/*
 * Drives the ad-hoc favourite form through a Session, one test per family of question controls.
 * Each test checks the Value that a control leaves on its FormQuestionViewModel, and for file
 * controls also the FileStreams. The constructor opens the form before every test and Dispose ends
 * the session, so every test starts on a fresh form. Commands address controls by the numbers on
 * the screen listing, either literally or through Number, which turns a control's rendered text
 * into that number. Device results such as scanned codes, GPS fixes, signature strokes and picked
 * files are queued on Answers before the tap that asks for them.
 */
using System;
using System.IO;
using System.Linq;
using MitaDex.ViewModels.Pages;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using Xunit;

namespace MitaDex.Tests
{
    /// <summary>
    /// The question controls that QuestionTypeSelector builds, used on the phone in the ad-hoc
    /// form (one question of each type), and the values they write for the submit.
    /// </summary>
    public class ControlTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own session
        /// and nothing carries over between tests.
        /// </summary>
        private readonly Session _session = new Session();

        public ControlTests()
        {
            // Opening the favourites list and then tapping its second entry leaves every test on
            // the ad-hoc form page.
            _session.Tap("Formulários favoritos");
            _session.Do("tap 2");
        }

        public void Dispose() => _session.Dispose();

        /// <summary>
        /// Searches the questions of every section of the current FormViewModel for a matching
        /// label. First throws if no question matches, so a renamed label fails the test at this
        /// call.
        /// </summary>
        private FormQuestionViewModel Question(string label)
            => _session.ViewModel<FormViewModel>().Sections.SelectMany(s => s.Questions).First(q => q.Question.Label == label);

        /// <summary>
        /// Sends a command to the control whose rendered line is text. For example, Do("toggle",
        /// "checkbox [ ] Luvas") sends "toggle N", where N is the number that Number gives for that
        /// line. The text includes the control's current state, so after a toggle the control must
        /// be named by its new text, as with [x] below.
        /// </summary>
        private string Do(string command, string text) => _session.Do($"{command} {_session.Number(text)}");

        [Fact]
        public void Text_number_currency_and_weight_entries_write_their_values()
        {
            // Entries 4 to 6 hold Responsável, Observações and Quantidade, and each of them stores
            // the typed text unchanged.
            _session.Do("type 4 Ana", "type 5 Tudo certo", "type 6 12");
            Assert.Equal("Ana", Question("Responsável").Value);
            Assert.Equal("Tudo certo", Question("Observações").Value);
            Assert.Equal("12", Question("Quantidade").Value);

            _session.Do("type 11 123456", "type 12 1500");
            Assert.Equal("123456", Question("Custo").Value);
            // The currency entry keeps the raw digits as its value but displays them formatted, so
            // 123456 shows as R$ 1,234.56.
            Assert.Contains("entry \"R$ 1,234.56\"", _session.Last);
            Assert.Equal("1500", Question("Peso").Value);
            // The weight entry likewise keeps 1500 as its value and displays 1,500 kg.
            Assert.Contains("entry \"1,500 kg\"", _session.Last);
            // A type command with no text clears the entry, and the value becomes null rather than
            // an empty string.
            _session.Do("type 12");
            Assert.Null(Question("Peso").Value);
        }

        [Fact]
        public void Date_time_and_datetime_pickers_write_what_the_submit_reads()
        {
            // The pickers take day-first input. The date question stores a month-first date-time
            // with a zero time, and the time question stores only hours and minutes. The date-time
            // question combines the date from picker 9 with the time from picker 10.
            _session.Do("date 7 20/12/2026", "time 8 14:30", "date 9 21/12/2026", "time 10 08:15");

            Assert.Equal("12/20/2026 00:00:00", Question("Data da visita").Value);
            Assert.Equal("14:30", Question("Hora").Value);
            Assert.Equal("12/21/2026 08:15:00", Question("Início").Value);
        }

        [Fact]
        public void Check_boxes_radio_buttons_drop_down_and_switch_write_their_choices()
        {
            Do("toggle", "checkbox [ ] Luvas");
            Do("toggle", "checkbox [ ] Capacete");
            // The checkbox value is a JSON array of the chosen options' values, listed in the
            // order in which they were ticked.
            Assert.Equal(new[] { "luvas", "capacete" }, JsonConvert.DeserializeObject<string[]>(Question("EPIs usados").Value));
            // The ticked box is now named [x]. Unticking Luvas removes only that choice from the
            // array.
            Do("toggle", "checkbox [x] Luvas");
            Assert.Equal(new[] { "capacete" }, JsonConvert.DeserializeObject<string[]>(Question("EPIs usados").Value));

            Do("toggle", "radio ( ) Sim");
            // The radio button stores the option's value, sim, and not its label.
            Assert.Equal("sim", Question("Tudo conforme?").Value);

            // The picker is found by its empty title and its first item. Picking index 1 stores
            // "1".
            _session.Do($"pick {_session.Number("picker \"\" of 0:Manhã")} 1");
            Assert.Equal("1", Question("Turno").Value);

            // The switch starts off, and one toggle stores the boolean as the text "True".
            Do("toggle", "switch off");
            Assert.Equal("True", Question("Área liberada").Value);
        }

        [Fact]
        public void Location_tree_and_user_pickers_choose_through_their_popups()
        {
            // Tap 13 opens the location tree popup, and taps 2 and 3 walk down it. The listing
            // then holds Campinas but not Rio de Janeiro.
            var tree = _session.Do("tap 13", "tap 2", "tap 3");
            Assert.Contains("Campinas", tree);
            Assert.DoesNotContain("Rio de Janeiro", tree);
            _session.Tap("Selecionar");
            // Selecionar commits the highlighted node, so the stored value is that location's id.
            Assert.Equal("30000000-0000-0000-0000-000000000002", Question("Local inspecionado").Value);
            // Tap 14 is the clear control next to the location, and it sets the value back to
            // null.
            _session.Do("tap 14");
            Assert.Null(Question("Local inspecionado").Value);

            _session.Do("tap 20");
            // Tap 20 opens the equipment tree, and tap 2 enters a branch that lists Bombas but not
            // Válvulas.
            var popup = _session.Do("tap 2");
            Assert.Contains("Bombas", popup);
            Assert.DoesNotContain("Válvulas", popup);
            _session.Tap("Bombas");
            _session.Tap("Selecionar");
            Assert.Equal("71000000-0000-0000-0000-000000000002", Question("Equipamento").Value);

            // The control one after the Acompanhante label opens the user search popup.
            _session.Do($"tap {_session.Number("Acompanhante") + 1}");
            // The list skips its first search, which a platform's first text report would take.
            _session.Do("type 1 b");
            // Each type command is followed by a 2.5 second Wait, which returns the screen after
            // that time, so that the search has run.
            _session.Wait(2500);
            _session.Do("type 1 bru");
            var list = _session.Wait(2500);
            Assert.Contains("Bruno Lima", list);
            Assert.DoesNotContain("Ana Souza", list);
            _session.Tap("Bruno Lima");
            _session.Tap("Selecionar");
            Assert.Equal("20000000-0000-0000-0000-000000000002", Question("Acompanhante").Value);
            // The control two after the label clears the user and resets the value to null.
            _session.Do($"tap {_session.Number("Acompanhante") + 2}");
            Assert.Null(Question("Acompanhante").Value);
        }

        [Fact]
        public void Qr_code_gps_and_signature_take_what_the_devices_give()
        {
            // The scan returns the queued EQ-42, and the question stores it as it is.
            _session.Answers.Enqueue("EQ-42");
            _session.Tap("Escanear");
            Assert.Equal("EQ-42", Question("Código do equipamento").Value);

            // A capture that fails takes its loading mask away and says so, and the form takes
            // input again.
            _session.Answers.Enqueue("norte;oeste");
            // A reply that is not two numbers, such as norte;oeste, makes the GPS capture fail.
            var failed = _session.Tap("button Coordenadas");
            Assert.DoesNotContain("[loading]", failed);
            Assert.Contains("[toast] Ocorreu um erro. Tente novamente.", failed);
            // A good fix is a latitude and a longitude separated by a semicolon. It is pinned on
            // the map and also stored exactly as given.
            _session.Answers.Enqueue("-22.9;-47.06");
            Assert.Contains("map: pin at -22.9;-47.06", _session.Tap("button Coordenadas"));
            Assert.Equal("-22.9;-47.06", Question("Coordenadas").Value);

            // The three points form one stroke on the pad, and Salvar assinatura saves them as a
            // picture.
            _session.Answers.Enqueue("10,10 100,50 200,20");
            _session.Tap("signature pad");
            _session.Tap("Salvar assinatura");
            var signature = Question("Assinatura");
            // The value is a file name ending in .png, and FileStreams holds the image as base64,
            // whose first four bytes the test checks.
            Assert.EndsWith(".png", signature.Value);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, Convert.FromBase64String(signature.FileStreams).Take(4));

            // Building the field again from the answered view model must show the saved signature.
            // The image is the third child of the Frame's StackLayout and must have a source.
            var shownAgain = Helpers.QuestionTypeSelector.BuildQuestionField(signature);
            Assert.NotNull(((Xamarin.Forms.Image)((Xamarin.Forms.StackLayout)((Xamarin.Forms.Frame)shownAgain).Content).Children[2]).Source);
        }

        [Fact]
        public void Attached_photos_are_compressed_listed_and_removed()
        {
            // Writes a 400 by 300 PNG to the temporary folder for the file picker to return.
            var photo = Path.Combine(Path.GetTempPath(), "mitadex-big.png");
            using (var bitmap = new SkiaSharp.SKBitmap(400, 300))
            using (var file = File.Create(photo))
                bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);

            _session.Answers.Enqueue(photo);
            var screen = _session.Tap("Enviar Imagem");

            Assert.Contains("image (picture)", screen);
            // FileStreams is a JSON array of base64 files. The attached photo comes back
            // re-encoded, as its leading bytes show, and Value lists one file name.
            var jpeg = Convert.FromBase64String(JsonConvert.DeserializeObject<string[]>(Question("Foto").FileStreams).Single());
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            Assert.Single(JsonConvert.DeserializeObject<string[]>(Question("Foto").Value));

            _session.Do($"tap {_session.Number("image (picture)") }");
            // Tapping the image line and then the control two after Enviar Imagem removes the
            // photo, which leaves an empty array rather than null.
            screen = _session.Do($"tap {_session.Number("Enviar Imagem") + 2}");
            Assert.Empty(JsonConvert.DeserializeObject<string[]>(Question("Foto").Value));

            // A file whose name has no extension is attached under a name without one.
            var notes = Path.Combine(Path.GetTempPath(), "mitadex-notes");
            File.WriteAllText(notes, "notes");
            _session.Answers.Enqueue(notes);
            _session.Tap("Enviar arquivo");
            Assert.DoesNotContain(".", JsonConvert.DeserializeObject<string[]>(Question("Anexos").Value).Single());
        }
    }
}
