/*
 * Holds the settings of an email report action and serves its subject, body and attachment
 * file-name template in a requested language. Delivery settings come in two sets: DeliveryMethod,
 * OutlookDraftOption, SmtpConfiguration and ExchangeConfiguration for client runs, and the
 * Server-suffixed properties for external runs. GroupedEmailCollection picks between these sets
 * when grouping. The three text getters share one pattern. A null language returns the stored
 * default. Otherwise the translation is looked up once through LanguageController, falls back to
 * the default when empty, and is cached per language for the life of the instance.
 */
using System.Collections.Generic;
using B1Print.Control;

namespace B1Print.Model
{
    public class ReportActionEmail
    {
        /// <summary>
        /// Key of this action in translation lookups; it is not exposed publicly.
        /// </summary>
        private readonly string _code;
        private readonly string _attachmentFileTemplate;

        /// <summary>
        /// Most arguments map one-to-one onto properties; subject, body and the attachment template
        /// go to private fields that only the language-aware getters read.
        /// </summary>
        public ReportActionEmail(string code,
                                 string subject,
                                 string body,
                                 EmailBodyFormat bodyFormat,
                                 ReportExportType attachmentType,
                                 string attachmentfileTemplate,
                                 string additionalAttachments,
                                 bool groupEmails,
                                 GroupType groupType,
                                 EmailDeliveryMethod deliveryMethod,
                                 string outlookDraftOption,
                                 List<ReportActionEmailRecipient> recipients,
                                 SmtpConfiguration smtpConfiguration,
                                 EmailDeliveryMethod deliveryMethodServer,
                                 bool outlookDraftServer,
                                 SmtpConfiguration smtpConfigurationServer,
                                 ExchangeConfiguration exchangeConfiguration,
                                 ExchangeConfiguration exchangeConfigurationServer,
                                 bool exchangeDraft,
                                 bool exchangeDraftServer, bool ignoreMissingAdditionalAttachments)
        {
            _code = code;
            _attachmentFileTemplate = attachmentfileTemplate;
            DeliveryMethodServer = deliveryMethodServer;
            OutlookDraftServer = outlookDraftServer;
            SmtpConfigurationServer = smtpConfigurationServer;
            SmtpConfiguration = smtpConfiguration;

            GroupEmails = groupEmails;
            AttachmentType = attachmentType;
            AdditionalAttachments = additionalAttachments;

            DeliveryMethod = deliveryMethod;
            OutlookDraftOption = outlookDraftOption;
            _body = body;
            BodyFormat = bodyFormat;
            _subject = subject;
            Recipients = recipients;
            GroupType = groupType;
            ExchangeConfiguration = exchangeConfiguration;
            ExchangeConfigurationServer = exchangeConfigurationServer;
            ExchangeDraft = exchangeDraft;
            ExchangeDraftServer = exchangeDraftServer;
            IgnoreMissingAdditionalAttachments = ignoreMissingAdditionalAttachments;
        }

        public SmtpConfiguration SmtpConfiguration { get; private set; }
        public ReportExportType AttachmentType { get; private set; }
        public EmailDeliveryMethod DeliveryMethod { get; private set; }
        public EmailBodyFormat BodyFormat { get; private set; }
        public bool GroupEmails { get; private set; }
        public GroupType GroupType { get; private set; }
        public string OutlookDraftOption { get; private set; }
        public List<ReportActionEmailRecipient> Recipients { get; private set; }

        /// <summary>
        /// A single string, whereas GroupedEmail keeps additional attachments as a list.
        /// </summary>
        public string AdditionalAttachments { get; private set; }


        /// <summary>
        /// Per-language cache of body texts, filled by GetBody. A cached fallback stays in place,
        /// so this instance never sees a translation added later.
        /// </summary>
        private readonly Dictionary<int, string> _bodyTranslations = new Dictionary<int, string>();
        private readonly string _body;

        /// <summary>
        /// Example: the first GetBody(3) asks LanguageController for key BOY_MAIL_BODY with this
        /// action's code in language 3. If that yields null or empty, it returns the default body.
        /// Either result is cached, so the next GetBody(3) skips the lookup. GetBody(null) never
        /// touches the cache.
        /// </summary>
        public string GetBody(int? lang)
        {
            if (lang == null)
            {
                return _body;
            }
            else
            {
                if (_bodyTranslations.ContainsKey((int)lang))
                {
                    return _bodyTranslations[(int)lang];
                }
                else
                {
                    string translation = LanguageController.GetTranslation("BOY_MAIL_BODY", _code, (int)lang);
                    if (string.IsNullOrEmpty(translation))
                    {
                        translation = _body;
                    }
                    // Add cannot hit an existing key here, because ContainsKey returned false just
                    // above.
                    _bodyTranslations.Add((int)lang, translation);
                    return translation;
                }
            }
        }

        private readonly Dictionary<int, string> _subjectTranslations = new Dictionary<int, string>();
        private readonly string _subject;

        /// <summary>
        /// Same lookup and caching as GetBody, using key BOY_MAIL_SUBJECT and the default subject
        /// as fallback.
        /// </summary>
        public string GetSubject(int? lang)
        {
            if (lang == null)
            {
                return _subject;
            }
            else
            {
                if (_subjectTranslations.ContainsKey((int)lang))
                {
                    return _subjectTranslations[(int)lang];
                }
                else
                {
                    string translation = LanguageController.GetTranslation("BOY_MAIL_SUBJECT", _code, (int)lang);
                    if (string.IsNullOrEmpty(translation))
                    {
                        translation = _subject;
                    }
                    _subjectTranslations.Add((int)lang, translation);
                    return translation;
                }
            }
        }

        private readonly Dictionary<int, string> _attachmentTranslations = new Dictionary<int, string>();
        /// <summary>
        /// Server-side counterpart of DeliveryMethod, used when the execution source is External.
        /// </summary>
        public EmailDeliveryMethod DeliveryMethodServer { get; private set; }
        /// <summary>
        /// Unlike OutlookDraftOption, which is a string, the server draft setting is a plain flag.
        /// </summary>
        public bool OutlookDraftServer { get; private set; }
        public SmtpConfiguration SmtpConfigurationServer { get; private set; }
        public ExchangeConfiguration ExchangeConfiguration { get; private set; }
        public ExchangeConfiguration ExchangeConfigurationServer { get; private set; }
        public bool ExchangeDraft { get; private set; }
        public bool ExchangeDraftServer { get; private set; }
        public bool IgnoreMissingAdditionalAttachments { get; private set; }

        /// <summary>
        /// Same lookup and caching as GetBody, using key BOY_MAIL_ATTFILE and the constructor's
        /// attachment file template as fallback.
        /// </summary>
        public string GetAttachmentFileTemplate(int? lang)
        {
            if (lang == null)
            {
                return _attachmentFileTemplate;
            }
            else
            {
                if (_attachmentTranslations.ContainsKey((int)lang))
                {
                    return _attachmentTranslations[(int)lang];
                }
                else
                {
                    string translation = LanguageController.GetTranslation("BOY_MAIL_ATTFILE", _code, (int)lang);
                    if (string.IsNullOrEmpty(translation))
                    {
                        translation = _attachmentFileTemplate;
                    }
                    _attachmentTranslations.Add((int)lang, translation);
                    return translation;
                }
            }
        }
    }
}
