/*
 * Exercises the core view models and the authentication-level helper against the static
 * Session.sess. The constructor replaces that static before each test, and assembly-wide
 * parallelization is turned off so no two tests share it at once. Each test sets the session's
 * culture, mailbox type or current message first and only then builds the view model whose labels,
 * lists or date it checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenvaZo.Core.Models;
using RenvaZo.Core.Util;
using RenvaZo.Core.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenvaZo.Tests
{
    public class CoreTests
    {
        public CoreTests()
        {
            // xUnit builds a new class instance per test, so this gives every test a fresh
            // session; the defaults it relies on are Norwegian Bokmål ("1044", "nb-NO") with no
            // mailbox type set.
            Session.sess = new Session();
        }

        [Theory]
        [InlineData("en", "1033", "Recipient", "Sent")]
        [InlineData("nb-NO", "1044", "Mottaker", "Sendt")]
        [InlineData("nn-NO", "2068", "Mottakar", "Sendt")]
        public void SetLanguageRelabelsAndUpdatesSession(string lang, string lcid, string recipient, string sent)
        {
            Session.sess.CurrentCulture = "en";
            var vm = new SignViewModel();
            var raised = new List<string>();
            Constants.Sent = null;
            // Capturing Constants.Sent inside the handler shows its value at the moment the event
            // fires, so the test proves the label was already localized before notification.
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName + " " + Constants.Sent);

            vm.SetLanguage(lang);

            Assert.Equal(recipient, vm.RecipientLabel);
            Assert.Equal((lcid, lang), (Session.sess.CurrentLanguage, Session.sess.CurrentCulture));
            // Exactly one notification, named "Language", is expected; for "nn-NO" that is
            // "Language Sendt", with the session set to "2068".
            Assert.Equal(new[] { "Language " + sent }, raised);
        }

        [Fact]
        public void SetLanguageRefusesOtherNames()
        {
            var vm = new LoginControllerViewModel();
            // Only exact culture names are accepted; "EN" differs from "en" in case alone and is
            // refused.
            Assert.Throws<AppException>(() => vm.SetLanguage("EN"));
            // A refused name leaves the session and labels at the fresh Bokmål defaults.
            Assert.Equal(("1044", "nb-NO"), (Session.sess.CurrentLanguage, Session.sess.CurrentCulture));
            Assert.Equal("Logg inn", vm.LoginController_Loginbutton);
        }

        [Fact]
        public void LoginLabelsFollowSessionLanguage()
        {
            Session.sess.CurrentCulture = "en";
            var vm = new LoginControllerViewModel();
            Assert.Equal("Log in", vm.LoginController_Loginbutton);
            Assert.Equal("Select environment", vm.Popup_SelectEnvironment);
            // The cast requires every public field to be a string; each must be non-empty in
            // English.
            Assert.All(typeof(LoginControllerViewModel).GetFields(), f => Assert.False(string.IsNullOrEmpty((string)f.GetValue(vm))));
        }

        [Fact]
        public void SignLabelsAndDateForInbox()
        {
            Session.sess.Mmb.CurrentMessage = new Message { LastChangedDateTime = new DateTime(2024, 3, 5, 14, 7, 0) };
            var vm = new SignViewModel();
            Assert.Equal("Innboks", vm.GoToInbox);
            Assert.Equal("Tilbake", vm.Header);
            Assert.Equal("Signer nå", vm.SignButton);
            Assert.Equal("Meldingen er signert.", vm.SignComplete);
            // The date renders as day.month.year hours:minutes, so 5 March 2024 14:07 becomes
            // "05.03.2024 14:07".
            Assert.Equal("05.03.2024 14:07", vm.LastChangedDate);
        }

        [Fact]
        public void SignLabelsForArchiveHaveNoInboxLabel()
        {
            Session.sess.Mmb.Type = Constants.Mailbox.Archive;
            var vm = new SignViewModel();
            // In the archive the inbox label is empty rather than missing.
            Assert.Equal("", vm.GoToInbox);
            Assert.Equal("Signer", vm.SignHeaderLabel);
        }

        [Fact]
        public void FindListsSortBySigningFlags()
        {
            var signable = new Attachment { Name = "a.pdf", Href = "a", SigningLocked = "true", SignedByDefault = "True" };
            var optional = new Attachment { Name = "b.pdf", Href = "b", Mimetype = "application/pdf", SigningLocked = "true", SignedByDefault = "false" };
            // Only SigningLocked "false" keeps "c.pdf" and "f3" out of every list, whatever
            // SignedByDefault says; "True" on "a.pdf" still counts as true.
            var plain = new Attachment { Name = "c.pdf", Href = "c", SigningLocked = "false", SignedByDefault = "false" };
            var message = new Message
            {
                Links = new _Links
                {
                    Print = new Print { Href = "print" },
                    Attachment = new List<Attachment> { plain, signable, optional },
                    Form = new List<Form>
                    {
                        new Form { Name = "f1", SigningLocked = "true", SignedByDefault = "true" },
                        new Form { Name = "f2", SigningLocked = "true", SignedByDefault = "false" },
                        new Form { Name = "f3", SigningLocked = "false", SignedByDefault = "true" },
                    }
                }
            };
            Session.sess.Mmb.CurrentMessage = message;
            var vm = new SignViewModel();

            var toSign = vm.FindSignableMessages(message);
            // Attachments come before forms, and a form takes the message's print link; an
            // attachment without a Mimetype reports "pdf", while forms report "application/pdf".
            Assert.Equal(new[] { "a.pdf|a|pdf", "f1|print|application/pdf" }, toSign.Select(m => m.Subject + "|" + m.Links.Print.Href + "|" + m.Links.Print.Mimetype));
            Assert.All(toSign, m => Assert.Equal("FormTask", m.Type));

            var nonSignable = vm.FindNonSignableMessages(message);
            // This list puts forms before attachments, the reverse of the signable order.
            Assert.Equal(new[] { "f2|print|application/pdf", "b.pdf|b|application/pdf" }, nonSignable.Select(a => a.Name + "|" + a.Href + "|" + a.Mimetype));
            // The non-signable results are new objects, not the attachments passed in.
            Assert.NotSame(optional, nonSignable[1]);

            var signableAttachments = vm.FindSignableAttachments();
            // The list built from the session message returns the original attachment instance,
            // with forms appended as new entries.
            Assert.Same(signable, signableAttachments[0]);
            Assert.Equal(new[] { "a.pdf", "f1" }, signableAttachments.Select(a => a.Name));
            Assert.Equal("print", signableAttachments[1].Href);

            var optionalAttachments = vm.FindNonSignableAttachments();
            Assert.Same(optional, optionalAttachments[0]);
            Assert.Equal(new[] { "b.pdf", "f2" }, optionalAttachments.Select(a => a.Name));
        }

        [Fact]
        public void GetAutLevelReadsNamedLevels()
        {
            var both = Util.GetAutLevel("Required authentication level: 3, current level: 2");
            Assert.Equal(new Dictionary<string, char> { ["required"] = '3', ["current"] = '2' }, both);
            // Keys are matched regardless of case and stored lowercase; a level that is absent
            // simply has no key.
            Assert.Equal(new Dictionary<string, char> { ["required"] = '4' }, Util.GetAutLevel("REQUIRED level 4"));
            Assert.Empty(Util.GetAutLevel("Access denied"));
        }
    }
}
