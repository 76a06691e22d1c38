/// <summary>
/// Fixed set of reasons why placement fails; each carries a localization key for the scrolling
/// message.
/// </summary>
public class NotPlacableReason {
    public static NotPlacableReason EnclosureLocked {
        get; private set;
    }
    public static NotPlacableReason NotAnAnimal {
        get; private set;
    }
    public static NotPlacableReason NotEnoughPlace {
        get; private set;
    }
    //for example if fox is present and lion is placed
    public static NotPlacableReason WrongSpecies {
        get; private set;
    }
    public static NotPlacableReason PlaceOccupied {
        get; private set;
    }
    public static NotPlacableReason TooManyRoomMates {
        get; private set;
    }
    public static NotPlacableReason NoEnclosure {
        get; private set;
    }
    public static NotPlacableReason PlacedOnFence {
        get; private set;
    }
    public static NotPlacableReason WrongEnclosureType {
        get; private set;
    }
    //This animal is already placed (exists) somewhere. We must prevent cloning -> Remove it from its current enclosure first.
    public static NotPlacableReason AlreadyPlaced {
        get; private set;
    }
    //An enclosure can host only enclosure objects that are built for that very enclosure.
    public static NotPlacableReason EnclosureObjectFromOtherEnclosure {
        get; private set;
    }
    //you are about to move an animal away, that could necessary for an ongoing breeding-task
    public static NotPlacableReason NeededForBreeding {
        get; private set;
    }
    //you are trying to place an enclosure object but there are no enclosures, the object could be placed on
    public static NotPlacableReason NoMatchingEnclosure {
        get; private set;
    }

    /// <summary>
    /// Private, so only the static instances below exist and reasons can be compared by reference.
    /// </summary>
    private NotPlacableReason(string display) {
        Display = display;
    }
    public string Display { get; private set; }

    public override string ToString() {
        return GetType().Name + ": " + Display;
    }

    static NotPlacableReason() {
        EnclosureLocked = new NotPlacableReason("not_placable_reason_scrollingmessage_enclosure_locked");
        NotAnAnimal = new NotPlacableReason("not_placable_reason_scrollingmessage_not_an_animal");
        NotEnoughPlace = new NotPlacableReason("not_placable_reason_scrollingmessage_not_enough_room");
        WrongSpecies = new NotPlacableReason("not_placable_reason_scrollingmessage_wrong_species");
        PlaceOccupied = new NotPlacableReason("not_placable_reason_scrollingmessage_place_occupied");
        TooManyRoomMates = new NotPlacableReason("not_placable_reason_scrollingmessage_too_many_animals");
        NoEnclosure = new NotPlacableReason("not_placable_reason_scrollingmessage_no_enclosure");
        PlacedOnFence = new NotPlacableReason("not_placable_reason_scrollingmessage_placed_on_enclosure_border");
        WrongEnclosureType = new NotPlacableReason("not_placable_reason_scrollingmessage_wrong_enclosuretype");
        AlreadyPlaced = new NotPlacableReason("not_placable_reason_scrollingmessage_already_placed");
        EnclosureObjectFromOtherEnclosure = new NotPlacableReason("not_placable_reason_scrollingmessage_enclosure_object_from_other_enclosure");
        NeededForBreeding = new NotPlacableReason("not_placable_reason_scrollingmessage_animal_breeding");
        NoMatchingEnclosure = new NotPlacableReason("not_placable_reason_scrollingmessage_no_matching_enclosure");
    }
}
