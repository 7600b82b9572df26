/*
 * Backs a signing screen for the message currently open in the session mailbox, plus its localized
 * labels. The finder methods split a message's attachments and forms by two string flags parsed as
 * booleans. SigningLocked and SignedByDefault both true means required; locked but not default
 * means optional. Items with SigningLocked false appear in no list. Forms carry no own link, so
 * they are presented as PDFs at the message's print href.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenvaZo.Core.Models;
using System.Globalization;
using RenvaZo.Core.Util;

namespace RenvaZo.Core.ViewModels
{
    public class SignViewModel : ViewModelBase
    {
        // Labels for controller
        public string Header;
        public string RecipientLabel;
        public Message CurrentMessage;
        public string LastChangedByLabel;
        public string LastChangedDateLabel;
        public string SignHeaderLabel;
        public string SignButton;
        public string SignAttachmentsButton;
        public string GoToInbox;
        public string StaticSigningText;
        public string SigningText;
        public string SigningNotSupported;
        public string SignComplete;
        public string SignCompleteHeader;
        public Message SelectedSigningMessage;

        public SignViewModel() {
            // The session's current message is captured before SetupControls runs. LastChangedDate
            // and the two parameterless finders read this field, so a message set on the session
            // later is not seen by this instance.
            this.CurrentMessage = Session.sess.Mmb.CurrentMessage;
            this.SetupControls();
            this.WireCommands();
        }

        private string _lastChangedDate;

        public string LastChangedDate
        {
            get
            {
                // Uses invariant culture with the pattern dd.MM.yyyy HH:mm, giving two-digit day
                // and month, four-digit year and 24-hour time, independent of the device locale.
                return CurrentMessage.LastChangedDateTime.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
            }

            set
            {
                _lastChangedDate = value;
            }
        }

        protected sealed override void SetupControls()
        {
            // The inbox label is only shown for an Inbox mailbox; other mailbox types get an empty
            // string.
            if (Session.sess.Mmb.Type == Constants.Mailbox.Inbox) {
                GoToInbox = getLocalizedString("MessageboxController_InboxHeader");
            } else {
                GoToInbox = String.Empty;
            }
            
            Header = getLocalizedString("SignAttachmentsController_BackButton"); // Able to go back when signing
            RecipientLabel = getLocalizedString("Message_Recipient");
            LastChangedDateLabel = getLocalizedString("Message_LastChanged");
            LastChangedByLabel = getLocalizedString("Message_Sender");
            SignHeaderLabel = getLocalizedString("SignViewController_Header");
            SignButton = getLocalizedString("SignViewController_SignBtn");
            SignAttachmentsButton = getLocalizedString("SignViewController_AttachmentsBtn");
            StaticSigningText = getLocalizedString("SignViewController_StaticSignText");
            SigningNotSupported = getLocalizedString("SignViewController_SigningNotSupported");
            SignComplete = getLocalizedString("SignViewController_SignComplete");
            SignCompleteHeader = getLocalizedString("SignViewController_SignCompleteHeader");
        }

      /// <summary>
      /// Merges attachments and then forms into one object list and keeps entries whose two flags
      /// are both true. Each kept entry becomes a new FormTask Message whose Print link carries the
      /// href and mimetype. bool.Parse throws on null or any flag text other than true or false,
      /// ignoring case and surrounding whitespace.
      /// </summary>
      public List<Message> FindSignableMessages(Message message)
      {
        List<Message> idsToSign = new List<Message>();
        List<object> attachmentList = new List<object>();

        if (message.Links.Attachment != null)
        {
          attachmentList.AddRange(message.Links.Attachment);
        }

        if (message.Links.Form != null)
        {
          attachmentList.AddRange(message.Links.Form);
        }

        foreach (var attachment in attachmentList)
        {
          if (attachment is Attachment)
          {
            if (bool.Parse(((Attachment) attachment).SigningLocked) &&
                bool.Parse(((Attachment) attachment).SignedByDefault))
            {
              // Signable attachment 
              Message m = new Message();
              m.Subject = ((Attachment) attachment).Name;
              m.Links = new _Links();
              m.Links.Print = new Print();
              m.Links.Print.Href = ((Attachment) attachment).Href;
              m.Type = Constants.MessageType.FormTask.ToString();
              m.Links.Print.Mimetype = ((Attachment) attachment).Mimetype;
              if (string.IsNullOrEmpty(m.Links.Print.Mimetype))
              {
                // Falls back to the text after the first dot of the name. For example,
                // "report.pdf" gives "pdf" and "a.b.pdf" gives "b.pdf". With no dot, IndexOf
                // returns -1, so the whole name is used.
                m.Links.Print.Mimetype = m.Subject.Substring(m.Subject.IndexOf(".") + 1);  
              }
              
              idsToSign.Add(m);
            }
          }
          else if(attachment is Form)
          {
            if (bool.Parse(((Form) attachment).SigningLocked) &&
                bool.Parse(((Form) attachment).SignedByDefault))
            {
              // Signable form 
              Message m = new Message();
              m.Subject = ((Form) attachment).Name;
              m.Links = new _Links();
              m.Links.Print = new Print();
              // Every required form of one message shares the parent's print href and is typed as
              // application/pdf.
              m.Links.Print.Href = message.Links.Print.Href;
              m.Type = Constants.MessageType.FormTask.ToString();
              m.Links.Print.Mimetype = "application/pdf";
              idsToSign.Add(m);
            }
          }
        }
        return idsToSign;
      }

      /// <summary>
      /// Selects locked entries whose SignedByDefault is false and returns new Attachment copies.
      /// Forms are gathered before attachments here, the reverse of FindSignableMessages, so the
      /// result order differs between the two.
      /// </summary>
      public List<Attachment> FindNonSignableMessages(Message message)
      {
        List<Attachment> messages = new List<Attachment>();
        List<object> attachmentList = new List<object>();

        if (message.Links.Form != null)
        {
          attachmentList.AddRange(message.Links.Form);
        }

        if (message.Links.Attachment != null)
        {
          attachmentList.AddRange(message.Links.Attachment);
        }

        foreach (var attachment in attachmentList)
        {
          if (attachment is Attachment)
          {
            if (bool.Parse(((Attachment) attachment).SigningLocked) && !bool.Parse(((Attachment) attachment).SignedByDefault))
            {
              // Optional attachment 
                Attachment att = new Attachment();
              att.Name = ((Attachment)attachment).Name;
              att.Href = ((Attachment)attachment).Href;
              att.Mimetype = ((Attachment)attachment).Mimetype;

              messages.Add(att);
            }
          }
          else if (attachment is Form)
          {
              if (bool.Parse(((Form)attachment).SigningLocked) && !bool.Parse(((Form)attachment).SignedByDefault))
            {
              // Optional form 
                Attachment att = new Attachment();
              att.Name = ((Form)attachment).Name;
              att.Href = message.Links.Print.Href;
              att.Mimetype = "application/pdf";
              messages.Add(att);
            }
          }
        }
        return messages;
      }

      /// <summary>
      /// Same required-item filter as FindSignableMessages, but read from CurrentMessage.
      /// Attachments are returned as the original objects from the link list, not copies, while
      /// forms are converted to new PDF attachments at the message print href.
      /// </summary>
      public List<Attachment> FindSignableAttachments()
      {
        List<Attachment> attachments = new List<Attachment>();
        
        if (CurrentMessage.Links.Attachment != null)
        {
          attachments.AddRange(CurrentMessage.Links.Attachment.Where((att) => bool.Parse(att.SigningLocked) && bool.Parse(att.SignedByDefault)));
        }

        if (CurrentMessage.Links.Form != null)
        {
          attachments.AddRange(CurrentMessage.Links.Form.Where((form) => bool.Parse(form.SigningLocked) && bool.Parse(form.SignedByDefault))
            .Select((form) => new Attachment {Name = form.Name, Href = CurrentMessage.Links.Print.Href, Mimetype = "application/pdf"}));
        }

        return attachments;
      }

      /// <summary>
      /// Mirror of FindSignableAttachments for optional items, where SigningLocked is true and
      /// SignedByDefault is false. Attachments again come before forms in the result.
      /// </summary>
      public List<Attachment> FindNonSignableAttachments()
      {
        List<Attachment> attachments = new List<Attachment>();

        if (CurrentMessage.Links.Attachment != null)
        {
          attachments.AddRange(CurrentMessage.Links.Attachment.Where((att) => bool.Parse(att.SigningLocked) && !bool.Parse(att.SignedByDefault)));
        }

        if (CurrentMessage.Links.Form != null)
        {
          attachments.AddRange(CurrentMessage.Links.Form.Where((form) => bool.Parse(form.SigningLocked) && !bool.Parse(form.SignedByDefault))
            .Select((form) => new Attachment { Name = form.Name, Href = CurrentMessage.Links.Print.Href, Mimetype = "application/pdf" }));
        }

        return attachments;
      }

        private void WireCommands()
        {}
    }
}
