/*
 * Members take the implicit values 0 (shortAnswer) to 23 (document) by position, so inserting or
 * reordering members renumbers every member after that point. The names keep the lower camel case
 * of the stored codes.
 */
namespace MitaDex.Enumerators
{
    /// <summary>
    /// The question type codes, as QuestionType.Code holds them.
    /// </summary>
    public enum QuestionType
    {
        shortAnswer,
        paragraph,
        longAnswer,
        number,
        date,
        time,
        datetime,
        currency,
        weight,
        location,
        qrcode,
        geolocation,
        signature,
        dropDownList,
        treeview,
        image,
        video,
        checkbox,
        radioButton,
        userPicker,
        upload,
        optionButton,
        select,
        document
    }
}
