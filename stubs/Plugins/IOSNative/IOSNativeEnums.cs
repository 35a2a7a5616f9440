/// <summary>
/// Declares integer codes for the iOS plugin's matches, players, dialogs, images, purchases and
/// music playback; some sets list members out of numeric order, and ISN_Bool gives Yes the value 0.
/// </summary>
public enum GK_CollectionType
{
	GLOBAL = 1,
	FRIENDS = 0,
}

public enum GK_InviteRecipientResponse
{
	Accepted = 0,
	Declined = 1,
	Failed = 2,
	Incompatible = 3,
	UnableToConnect = 4,
	NoAnswer = 5,
}

public enum GK_MatchSendDataMode
{
	RELIABLE = 0,
	UNRELIABLE = 1,
}

public enum GK_MatchType
{
	TurnBased = 0,
	RealTime = 1,
}

public enum GK_PhotoSize
{
	GKPhotoSizeSmall = 0,
	GKPhotoSizeNormal = 1,
}

public enum GK_PlayerConnectionState
{
	Unknown = 0,
	Connected = 1,
	Disconnected = 2,
}

public enum GK_TimeSpan
{
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0,
}

public enum GK_TurnBasedMatchStatus
{
	Unknown = 0,
	Open = 1,
	Ended = 2,
	Matching = 3,
}

public enum GK_TurnBasedParticipantStatus
{
	Unknown = 0,
	Invited = 1,
	Declined = 2,
	Matching = 3,
	Active = 4,
	Done = 5,
}

public enum IOSDateTimePickerMode
{
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4,
}

public enum IOSDialogResult
{
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
}

public enum IOSGalleryLoadImageFormat
{
	PNG = 0,
	JPEG = 1,
}

public enum ISN_Bool
{
	Yes = 0,
	No = 1,
}

public enum ISN_ImageSource
{
	Library = 0,
	Album = 1,
	Camera = 2,
}

public enum ISN_InAppType
{
	Consumable = 0,
	NonConsumable = 1,
}

public enum ISN_InterfaceIdiom
{
	Phone = 0,
	Pad = 1,
	Undefined = -1,
}

public enum ISN_SoomlaAction
{
	UPDATE_STATUS = 0,
	UPDATE_STORY = 1,
	UPLOAD_IMAGE = 2,
	GET_CONTACTS = 3,
	GET_FEED = 4,
}

public enum ISN_SoomlaEvent
{
	STARTED = 1,
	FINISHED = 2,
	CANCELLED = 3,
	FAILED = 4,
}

public enum InAppPurchaseState
{
	Purchased = 0,
	Failed = 1,
	Deferred = 2,
	Restored = 3,
}

public enum MP_MusicPlaybackState
{
	Stopped = 0,
	Playing = 1,
	Paused = 2,
	MPMInterrupted = 3,
	SeekingForward = 4,
	SeekingBackward = 5,
}

public enum MP_MusicRepeatMode
{
	Default = 0,
	None = 1,
	One = 2,
	All = 3,
}

public enum MP_MusicShuffleMode
{
	Default = 0,
	Off = 1,
	Songs = 2,
	Albums = 3,
}
