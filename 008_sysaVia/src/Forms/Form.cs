namespace sysaVia.Forms
{
    /// <summary>
    /// Values are explicit and not in declaration order (CheckBoxVertical is 9, CheckBoxHorizontal
    /// 10), so the numbers, not the positions, must be kept stable.
    /// </summary>
    public enum QuestionType
    {
        ReadOnly = 0,
        FreeText = 1,
        DatePicker = 2,
        TimePicker = 3,
        DateTimePicker = 4,
        TelephoneKeyboard = 5,
        NumericKeyboard = 6,
        AlphanumericKeyboard = 7,
        DropDown = 8,
        CheckBoxHorizontal = 10,
        CheckBoxVertical = 9,
        RadioBoxHorizontal = 12,
        RadioBoxVertical = 11,
        CheckButton = 13,
        ImageSignature = 14,
        ImageSketchpad = 16,
        ImagePhoto = 15,
        Location = 17,
        SubformPlaceholder = 18,
        Address = 19,
        Calculated = 20,
        Barcode = 21,
        Counter = 22
    }

    public enum SectionType
    {
        /// <summary>
        /// Only 2 and 3 are defined; no member has the value 0, so a default SectionType matches
        /// neither.
        /// </summary>
        SamePage = 2,
        NewPage = 3
    }
}
