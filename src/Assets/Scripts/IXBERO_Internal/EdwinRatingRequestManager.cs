/*
 * Decides when to ask the player for an app rating and keeps that state in the Player-lifecycle
 * storage root. A static new-event-token event marks the user as interesting.
 * NotifyInterestingEvent then starts a coroutine on the supplied MonoBehaviour if the user is
 * interesting, has played a minute this session, has not reviewed and was not asked in the last
 * seven days. The coroutine waits a few random seconds, then checks once a second for up to 30
 * seconds whether the subclass finds the moment convenient, and if so shows the popup and records
 * the time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Storage = IXBERO.Storage;
using Core = IXBERO.Core;

namespace LanvoRix
{
    public abstract class RatingRequestManager: IRatingRequestManager
    {
        //------------RATING POPUP-------------
        //Minimal user session duration in minutes before ratingpopup can show
        private const int MinimalUserSessionLengthForPopupMinutes = 1;
        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so the start delay is 2 to 7 whole
        /// seconds.
        /// </summary>
        private const int MinimumWaitTimeForPopupAfterInteresingEventSeconds = 2;
        private const int MaximumWaitTimeForPopupAfterInteresingEventSeconds = 8;
        /// <summary>
        /// Used as a count of one-second waits, giving up to 30 convenience checks.
        /// </summary>
        private const int TryShowPopupDurationSeconds = 30;
        //Amount of remaining days before we show a ratingpopup after user clicked on remindlater
        private const int DaysAfterRatingDismissalToShowNewPopup = 7;

        #region lifecyclevariables
        //Keys
        private const string LastShownKey = "LastShown_persistentkey";
        private const string UserInterestingForReviewKey = "UserInterestingForReview_persistentkey";
        private const string LastVersionReviewedKey = "LastVersionReviewed_persistentkey";
        private const string NewAdjustEventAfterLastReviewRequestKey = "NewAdjustEventAfterLastReviewRequestKey_persistentkey";
        private const Storage.StorageLifecycle LocalStorageLifecycle = Storage.StorageLifecycle.Player;
        #endregion
        //Variables for enabling time between popups
        private IEnumerator _getRatedCoroutine;
        /// <summary>
        /// Only hosts the coroutine. Its null check uses Unity's equality, which also treats a
        /// destroyed object as null.
        /// </summary>
        private MonoBehaviour _anyMB;
        private INativeBindings _nativeBindings;
        protected Core.Messenger _messenger;
        private string _appID;
        /// <summary>
        /// Saved as LastVersionReviewed when the user agrees to rate. Because UserHasReviewed tests
        /// for nonzero, a build number of 0 never counts as reviewed.
        /// </summary>
        private int _buildVersion;

        public RatingRequestManager(MonoBehaviour anyMonoBehaviour, INativeBindings nativeBindings, Core.Messenger messenger, string appID, int buildVersion)
        {
            // The subscription to the static new-token event starts here, so the instance can be
            // marked interesting from construction on.
            InitializeInternalVariables();
            _anyMB = anyMonoBehaviour;
            _nativeBindings = nativeBindings;
            _appID = appID;
            _buildVersion = buildVersion;
            _messenger = messenger;
        }

        #region lifecyclevariables_getset

        /// <summary>
        /// Stored as a round-trip ("o") string and parsed with RoundtripKind, so a UTC time comes
        /// back as UTC. With no entry it returns DateTime.MinValue, which makes
        /// ReviewPopupHasBeenShownLately false.
        /// </summary>
        private DateTime LastShown
        {
            get 
            {
                Dictionary<string, object> root = Storage.Storage.Get(Storage.StorageLifecycle.Player).Root;
                if (root.ContainsKey(LastShownKey)) {
                    var lastShown = (string)root[LastShownKey];
                    return DateTime.Parse(lastShown, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
                return new DateTime();
            }
            set 
            {
                Storage.Storage.Get(Storage.StorageLifecycle.Player).Root[LastShownKey] = value.ToString("o", CultureInfo.InvariantCulture);
            }
        }

        private bool MayShowReviewPopup
        {
            // All four must hold; ReviewPopupHasBeenShownLately and UserHasReviewed are negated
            // because each one blocks the popup.
            get { return (UserInterestingForReview && !ReviewPopupHasBeenShownLately && UserSessionLongEnough && !UserHasReviewed); }
        }

        private bool UserSessionLongEnough
        {
            // Unscaled real time since application start; 1 minute × 60 gives a threshold of 60
            // seconds.
            get { return (Time.realtimeSinceStartup >= MinimalUserSessionLengthForPopupMinutes * 60); }
        }

        private bool ReviewPopupHasBeenShownLately
        {
            // Example: if the popup was shown on day 0 at noon UTC, this stays true until day 7 at
            // noon, so no new popup may start during that week.
            get { return (DateTime.UtcNow < LastShown + TimeSpan.FromDays(DaysAfterRatingDismissalToShowNewPopup)); }
        }

        protected abstract bool IsRatingRequestPopupConvenient { get; }

        /// <summary>
        /// An absent key reads as false; a present value is unboxed as bool, so it must have been
        /// stored as one.
        /// </summary>
        public bool UserInterestingForReview
        {
            get
            {
                Dictionary<string, object> root = Storage.Storage.Get(Storage.StorageLifecycle.Player).Root;
                if (root.ContainsKey(UserInterestingForReviewKey)) {
                    return (bool)root[UserInterestingForReviewKey];
                }
                return false;
            }
            set
            {
                Storage.Storage.Get(Storage.StorageLifecycle.Player).Root[UserInterestingForReviewKey] = value;
            }
        }

        private bool NewAdjustEventAfterLastReviewRequest
        {
            get
            {
                Dictionary<string, object> root = Storage.Storage.Get(Storage.StorageLifecycle.Player).Root;
                if (root.ContainsKey(NewAdjustEventAfterLastReviewRequestKey))
                {
                    return (bool)root[NewAdjustEventAfterLastReviewRequestKey];
                }
                return false;
            }
            set
            {
                Storage.Storage.Get(Storage.StorageLifecycle.Player).Root[NewAdjustEventAfterLastReviewRequestKey] = value;
            }
        }

        private int LastVersionReviewed
        {
            get
            {
                Dictionary<string, object> root = Storage.Storage.Get(Storage.StorageLifecycle.Player).Root;
                if (root.ContainsKey(LastVersionReviewedKey))
                {
                    // Unboxing needs a stored int exactly; an absent key reads as 0, meaning not
                    // reviewed.
                    return (int)root[LastVersionReviewedKey];
                }
                return 0;
            }
            set
            {
                Storage.Storage.Get(Storage.StorageLifecycle.Player).Root[LastVersionReviewedKey] = value;
            }
        }

        public bool UserHasReviewed
        {
            // Any recorded build counts, not only the current one, so while the stored value stays
            // nonzero, MayShowReviewPopup stays false.
            get { return LastVersionReviewed != 0; }
        }
        #endregion

        private void InitializeInternalVariables()
        {
            _getRatedCoroutine = null;

            EdwinServerEventHandler.RecievedNewNonRegisteredEventToken += HandleRecievedNewEventToken;
        }

        ~RatingRequestManager()
        {
            EdwinServerEventHandler.RecievedNewNonRegisteredEventToken -= HandleRecievedNewEventToken;
        }

        /// <summary>
        /// Constantly tries to start a popup when possible
        /// </summary>
        public void NotifyInterestingEvent()
        {
            // A non-null _getRatedCoroutine means an attempt is already waiting, so repeated
            // notifications start nothing new.
            if (_getRatedCoroutine == null && MayShowReviewPopup)
            {
                _getRatedCoroutine = TryGetRatedCoroutine();
                if (_anyMB != null)
                {
                    //Will try to get rated only after waiting time
                    _anyMB.StartCoroutine(_getRatedCoroutine);
                }
                else
                {
                    Debug.LogError("MonoBehaviour has been destroyed, cannot start RatedCoroutine");
                }
            }
        }

        /// <summary>
        /// This function is started at the first non-breakproof event for a user - 1 minute of gameplay.
        /// It waits until the popup can be displayed
        /// </summary>
        private IEnumerator TryGetRatedCoroutine()
        {
            int startDelay = UnityEngine.Random.Range(MinimumWaitTimeForPopupAfterInteresingEventSeconds, MaximumWaitTimeForPopupAfterInteresingEventSeconds);
            yield return new WaitForSeconds(startDelay);

            Debug.Log("Trying to show get rated popup.");

            //Waits until it can show popup or Minutes are up
            int count = TryShowPopupDurationSeconds;
            // Example: if the moment is never convenient, there are 30 checks one second apart,
            // after which the field is cleared so a later notification can try again.
            while (count > 0)
            {
                if (IsRatingRequestPopupConvenient)
                {
                    // Clearing the field after showing lets a later notification start a new
                    // attempt. The LastShown written by the wrapper then blocks that attempt for
                    // seven days.
                    ShowRatingRequestPopupWrapper(HandleRatingRequestAnswer);
                    _getRatedCoroutine = null;
                    yield break;
                }
                count--;
                yield return new WaitForSeconds(1);
            }
            //Popup has not been able to show
            _getRatedCoroutine = null;
        }

        private void HandleRatingRequestAnswer(bool userWantsToRate)
        {
            if (userWantsToRate)
            {
                OpenRatingScreen();
                HandleRated();
            }
            else
            {
                // With the flag false, MayShowReviewPopup stays false until the new-token event
                // sets it again.
                UserInterestingForReview = false;
            }
        }

        private void OpenRatingScreen()
        {
            _messenger.Invoke(new RatingScreenEvent("RateGame"));

			// Only the app id is passed; the other two arguments are empty strings.
			_nativeBindings.RateThisApp(_appID, string.Empty, string.Empty);
        }

        private void HandleRated()
        {
            LastVersionReviewed = _buildVersion;
        }

        private void ShowRatingRequestPopupWrapper(Action<bool> answerCallback)
        {
            _messenger.Invoke(new RatingScreenEvent("RatingRequestPopup"));

            ShowRatingRequestPopup(answerCallback);

            // Recorded as soon as ShowRatingRequestPopup returns, whether or not an answer has
            // come, so the seven-day pause starts even if the popup is dismissed.
            LastShown = DateTime.UtcNow;
        }

        protected abstract void ShowRatingRequestPopup(Action<bool> answerCallback);

        private void HandleRecievedNewEventToken(string token)
        {
            Debug.Log("Recieved new event token! Token: " + token);
            // Any new token marks the user as interesting; the token itself is only logged.
            UserInterestingForReview = true;
        }

        /// <summary>
        /// Message sent through the messenger naming the screen shown: "RatingRequestPopup" before
        /// the popup, "RateGame" before the store page.
        /// </summary>
        public class RatingScreenEvent
        {
            public RatingScreenEvent(string screenName)
            {
                ScreenName = screenName;
            }

            /// <summary>
            /// The Screen,on which the interview was shown
            /// </summary>
            public string ScreenName { private set; get; }
        }
    }
}
