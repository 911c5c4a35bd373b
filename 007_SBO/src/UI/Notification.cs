using System;
using System.Runtime.CompilerServices;
using System.Threading;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using Application = SAPbouiCOM.Application;

namespace SBO.UI
{
    /// <summary>
    ///     Toont een bericht in de messagebox of statusbar.
    /// </summary>
    public abstract class Notification
    {
        #region Private Members

        /// <summary>
        /// Filled on first use by InitiateCachedStatusbar and then reused for every status bar
        /// message; it is never reset to null here.
        /// </summary>
        private static StatusBar _cachedStatusBar;

        #endregion Private Members

        #region Public Methods

        #region MessageBox

        /// <summary>
        ///     Toont het opgegeven bericht in een popup message window.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in de messagebox.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MessageBox(string message, params object[] parameters)
        {
            // Only the first button is shown with the client's default caption, and the format
            // parameters are passed through so CreateMessagebox applies string.Format only when
            // any are given.
            CreateMessagebox(message, MessageBoxButton.Button1, string.Empty, string.Empty, string.Empty, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in een popup message window.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in de messagebox.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MessageBox(string message, string buttonCaption)
        {
            // The message is never run through string.Format here, so braces in the text are shown
            // as they are.
            CreateMessagebox(message,MessageBoxButton.Button1, buttonCaption,string.Empty, string.Empty);
        }        

        /// <summary>
        ///     Toont een bericht in het opgegeven bericht venster met de opties 'Ja' en 'Nee'. Het antwoord is gelijk aan 'True'
        ///     indien geantwoord is met 'Ja'.
        /// </summary>
        /// <param name="question">De inhoud van de vraag die gesteld moet worden.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        /// <returns>Het antwoord is gelijk aan 'True' indien geantwoord is met 'Ja'.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Prompt(string question, params object[] parameters)
        {
            // The text is formatted here and no parameters are passed on, so the text is never
            // formatted twice; with no parameters, braces in the question stay literal.
            return Prompt(parameters.Length == 0 ? question : string.Format(question, parameters), true);
        }

        /// <summary>
        ///     Toont een bericht in het opgegeven bericht venster met de opties 'Ja' en 'Nee'. Het antwoord is gelijk aan 'True'
        ///     indien geantwoord is met 'Ja'.
        /// </summary>
        /// <param name="question">De inhoud van de vraag die gesteld moet worden.</param>
        /// <param name="yesIsDefault">Bepaald of de 'Ja' waarde de standaardwaarde of de 'Nee' waarde.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        /// <returns>Het antwoord is gelijk aan 'True' indien geantwoord is met 'Ja'.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Prompt(string question, bool yesIsDefault, params object[] parameters)
        {
            // The leading ampersand is added before the caption is prepared, so the translated Yes
            // and No captions get a keyboard accelerator.
            var button1Caption = LanguageHandler.PrepareCaption("&" + SboTranslation.Yes);
            var button2Caption = LanguageHandler.PrepareCaption("&" + SboTranslation.No);

            // Button1 is always Yes and Button2 is always No, which is why the overload below
            // compares the result with Button1.
            return Prompt(parameters.Length == 0 ? question : string.Format(question, parameters),button1Caption, button2Caption, yesIsDefault);
        }

        /// <summary>
        /// Toont een bericht met custom knoppen in het opgegeven bericht venster met de opties. 
        /// Het antwoord is gelijk aan 'True' indien geantwoord is met de positieve caption.
        /// </summary>
        /// <param name="question">De inhoud van de vraag die gesteld moet worden.</param>
        /// <param name="buttonTrueCaption">De caption van de knop die true teruggeeft.</param>
        /// <param name="buttonFalseCaption">De caption van de knop die false teruggeeft.</param>
        /// <returns>Het antwoord is gelijk aan 'True' indien geantwoord is met de positieve knop.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Prompt(string question, string buttonTrueCaption, string buttonFalseCaption)
        {
            // An empty third caption keeps the dialog at two buttons; Button1 is default and the
            // only answer that gives true, so any other result, including Button2, gives false.
            return Prompt(question, buttonTrueCaption, buttonFalseCaption, string.Empty, MessageBoxButton.Button1) == MessageBoxButton.Button1;
        }

        /// <summary>
        /// Toont een bericht met custom knoppen in het opgegeven bericht venster met de opties. 
        /// Het antwoord is gelijk aan 'True' indien geantwoord is met de positieve caption.
        /// </summary>
        /// <param name="question">De inhoud van de vraag die gesteld moet worden.</param>
        /// <param name="buttonTrueCaption">De caption van de knop die true teruggeeft.</param>
        /// <param name="buttonFalseCaption">De caption van de knop die false teruggeeft.</param>
        /// <returns>Het antwoord is gelijk aan 'True' indien geantwoord is met de positieve knop.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Prompt(string question, string buttonTrueCaption, string buttonFalseCaption, bool buttonTrueIsDefault)
        {
            // Casts the number straight to the enum, relying on Button1 being 1 and Button2 being
            // 2; true makes the first button default, false the second.
            var defaultButton = (MessageBoxButton)(buttonTrueIsDefault ? 1 : 2);
            return Prompt(question, buttonTrueCaption, buttonFalseCaption, string.Empty, defaultButton) == MessageBoxButton.Button1;
        }

        /// <summary>
        /// Toont een bericht met custom knoppen in het opgegeven bericht venster met de opties. 
        /// </summary>
        /// <param name="question">De inhoud van de vraag die gesteld moet worden.</param>
        /// <param name="button1Caption">De caption van knop 1 (als eerste parameter opgegeven dan volgorde is altijd min knop3, 2, 1)</param>
        /// <param name="button2Caption">De caption van knop 2 (als tweede parameter opgegeven dan volgorde is altijd min knop3, 2, 1)</param>
        /// <param name="button3Caption">De caption van knop 3 (indien leeg, dan wordt niet getoond)</param>
        /// <param name="defaultButton">De knop die als default getoond moet worden (range van 1 - 4)</param>
        /// <returns>Met een switch kijken welke knop is geselecteerd</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxButton Prompt(string question, string button1Caption, string button2Caption, string button3Caption, MessageBoxButton defaultButton = MessageBoxButton.Button1)
        {
            // The returned value is the number of the chosen button as given by the client, cast
            // to MessageBoxButton, so callers can switch on it.
            return CreateMessagebox(question, defaultButton, button1Caption, button2Caption, button3Caption);
        }

        /// <summary>
        /// Applies string.Format only when parameters are given, so messages without parameters may
        /// contain braces without throwing a FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static MessageBoxButton CreateMessagebox(string message, MessageBoxButton defaultButton, string btn1Caption, string btn2Caption, string btn3Caption, params object[] parameters)
        {
            var sboApplication = Connection.SboApplication;

            // Voeg de parameters in
            if (parameters.Length != 0)
            {
                message = string.Format(message, parameters);
            }

            return CreateMessageboxRetry(message, sboApplication, defaultButton, btn1Caption, btn2Caption, btn3Caption);
        }

        /// <summary>
        /// Tries the call up to three times, waiting 10 ms before the second and third try. An
        /// exception from the third try reaches the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static MessageBoxButton CreateMessageboxRetry(string message, Application sboApplication, MessageBoxButton defaultButton, string btn1Caption, string btn2Caption, string btn3Caption)
        {
            // Toon het venster
            try
            {
                // The default button is passed as its integer value, since the client's MessageBox
                // takes a number for the default button.
                return (MessageBoxButton)sboApplication.MessageBox(message, Convert.ToInt32(defaultButton), btn1Caption, btn2Caption, btn3Caption);
            }
            // Vangt eventuele fouten op welke optreden als de applicatie bezig is om het statusbar te vullen
            catch
            {
                try
                {
                    Thread.Sleep(10);
                    return (MessageBoxButton)sboApplication.MessageBox(message, Convert.ToInt32(defaultButton), btn1Caption, btn2Caption, btn3Caption);
                }
                catch
                {
                    Thread.Sleep(10);
                    return (MessageBoxButton)sboApplication.MessageBox(message, Convert.ToInt32(defaultButton), btn1Caption, btn2Caption, btn3Caption);
                }    
            }
        }

        #endregion MessageBox

        #region Statusbar

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="type">Het soort melding dat getoond wordt.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Statusbar(string message, BoStatusBarMessageType type, params object[] parameters)
        {
            // Short message time is used here; the overload with a BoMessageTime parameter lets
            // callers choose another duration.
            CreateStatusbarRetry(parameters, message, type, BoMessageTime.bmt_Short);
        }

        /// <summary>
        /// The status bar object is fetched before the first try, so a failure while getting it is
        /// not retried by the tries below. The text is formatted again on each try; a
        /// FormatException is thrown again each time, so it is tried three times before it reaches
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateStatusbarRetry(object[] parameters, string message, BoStatusBarMessageType type, BoMessageTime time)
        {
            InitiateCachedStatusbar();

            try
            {
                _cachedStatusBar.SetText(parameters.Length == 0 ? message : string.Format(message, parameters), time, type);
            }
            catch
            {
                try
                {
                    Thread.Sleep(10);
                    _cachedStatusBar.SetText(parameters.Length == 0 ? message : string.Format(message, parameters), time, type);
                }
                catch
                {
                    Thread.Sleep(10);
                    _cachedStatusBar.SetText(parameters.Length == 0 ? message : string.Format(message, parameters), time, type);
                }
            }
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="type">Het soort melding dat getoond wordt.</param>
        /// <param name="time">De tijd hoelang het bericht moet worden getoond.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Statusbar(string message, BoStatusBarMessageType type, BoMessageTime time, params object[] parameters)
        {
            CreateStatusbarRetry(parameters, message, type, time);
        }

        /// <summary>
        /// Reads the status bar from the application only once. Up to three tries are made, 10 ms
        /// apart, and an exception from the third is passed on, so the field stays null and the
        /// next call tries again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitiateCachedStatusbar()
        {
            if (_cachedStatusBar == null)
            {
                try
                {
                    _cachedStatusBar = Connection.SboApplication.StatusBar;
                }
                catch
                {
                    try
                    {
                        Thread.Sleep(10);
                        _cachedStatusBar = Connection.SboApplication.StatusBar;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(10);
                        _cachedStatusBar = Connection.SboApplication.StatusBar;   
                    }          
                }
            }
        }

        /// <summary>
        ///     Verwijderd het statusbericht.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarClear()
        {
            // With no text and a type value of -1, which is outside the named message types, the
            // existing message is replaced by an empty one.
            Statusbar(string.Empty, (BoStatusBarMessageType)(-1));
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het foutmelding icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarError(string message, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Error, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het foutmelding icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="time">De tijd hoelang het bericht moet worden getoond.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarError(string message, BoMessageTime time, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Error, time, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het waarschuwing icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarWarning(string message, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Warning, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het waarschuwing icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="time">De tijd hoelang het bericht moet worden getoond.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarWarning(string message, BoMessageTime time, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Warning, time, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het geslaagde icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarSuccess(string message, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Success, parameters);
        }

        /// <summary>
        ///     Toont het opgegeven bericht in de statusbalk van het venster met het geslaagde icoon.
        /// </summary>
        /// <param name="message">Het bericht dat getoond moet worden in het statusbar.</param>
        /// <param name="time">De tijd hoelang het bericht moet worden getoond.</param>
        /// <param name="parameters">De eventuele parameters die ingevoegd moeten worden in het bericht.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StatusbarSuccess(string message, BoMessageTime time, params object[] parameters)
        {
            Statusbar(message, BoStatusBarMessageType.smt_Success, time, parameters);
        }

        #endregion Statusbar

        #endregion Public Methods
    }
}
