/*
 * Builds the view for a single question. A supplement-form question inside a repeatable section is
 * handed to SubCellFactory with the sub-section it references. Any other question looks up its
 * answer in the file's data for the section, and a missing answer shows a red error block in place
 * of an input. Otherwise a cell type is chosen from the question settings, obtained from an
 * injected delegate, then given a margin and loaded with the question, its answer and the file's
 * lock flag.
 */
using System;
using CSharpFunctionalExtensions;
using Xamarin.Forms;
using velterio.Helpers;
using velterio.Views.QuestionCell;
using sysaVia.Forms;
namespace velterio.Views.ViewCells
{
    /// <summary>
    /// Each injected Func is called once per question to obtain the cell for it.
    /// </summary>
    public class QuestionCellFactory
    {
        private readonly Func<AddressCell> _addressCell;
        private readonly Func<AutomaticCell> _automaticCell;
        private readonly Func<BarcodeCell> _barcodeCell;
        private readonly Func<BluetoothGeoCell> _bluetoothGeoCell;
        private readonly Func<CheckboxCell> _checkboxCell;
        private readonly Func<CheckButtonCell> _checkButtonCell;
        private readonly Func<DatePickerCell> _datePickerCell;
        private readonly Func<DropDownCell> _dropDownCell;
        private readonly Func<EditorCell> _editorCell;
        private readonly Func<EmptyCell> _emptyCell;
        private readonly Func<FreeTextCell> _freeTextCell;
        private readonly Func<GeoCell> _geoCell;
        private readonly Func<NumberFieldCell> _numberFieldCell;
        private readonly Func<RadioBoxCell> _radioboxCell;
        private readonly Func<SketchCell> _sketchCell;
        private readonly Func<TimePickerCell> _timePickerCell;
        private readonly Func<DateTimePickerCell> _dateTimePickerCell;
        private readonly Func<CounterCell> _counterCell;

        public QuestionCellFactory(Func<AddressCell> addressCell,
            Func<AutomaticCell> automaticCell,
            Func<BarcodeCell> barcodeCell,
            Func<BluetoothGeoCell> bluetoothGeoCell,
            Func<CheckboxCell> checkboxCell,
            Func<CheckButtonCell> checkButtonCell,
            Func<DatePickerCell> datePickerCell,
            Func<DropDownCell> dropDownCell,
            Func<EditorCell> editorCell,
            Func<EmptyCell> emptyCell,
            Func<FreeTextCell> freeTextCell,
            Func<GeoCell> geoCell,
            Func<NumberFieldCell> numberFieldCell,
            Func<RadioBoxCell> radioboxCell,
            Func<SketchCell> sketchCell,
            Func<TimePickerCell> timePickerCell,
            Func<DateTimePickerCell> dateTimePickerCell,
            Func<CounterCell> counterCell)
        {
            _addressCell = addressCell;
            _automaticCell = automaticCell;
            _barcodeCell = barcodeCell;
            _bluetoothGeoCell = bluetoothGeoCell;
            _checkboxCell = checkboxCell;
            _checkButtonCell = checkButtonCell;
            _datePickerCell = datePickerCell;
            _dropDownCell = dropDownCell;
            _editorCell = editorCell;
            _emptyCell = emptyCell;
            _freeTextCell = freeTextCell;
            _geoCell = geoCell;
            _numberFieldCell = numberFieldCell;
            _radioboxCell = radioboxCell;
            _sketchCell = sketchCell;
            _timePickerCell = timePickerCell;
            _dateTimePickerCell = dateTimePickerCell;
            _counterCell = counterCell;
        }

        public StackLayout Make(Question question, SectionBase section, sysaVia.Files.FileBase file, SubCellFactory factory)
        {
            // Supplement forms are checked before any answer lookup, so they need no stored
            // answer.
            if (question.Settings.Type == QuestionType.SupplementForm)
            {
                if (section is RepeatableSection repeatableSection)
                {
                    // SubFormId picks the nested section. Passing this lets SubCellFactory build
                    // that section's questions with the same factory.
                    var subSection = repeatableSection.GetSubSection(question.Settings.SubFormId);
                    return factory.Make(subSection, file, this);
                }
                // A supplement form inside a section that is not repeatable renders as an empty
                // layout.
                return new StackLayout();
            }
            else
            {
                // Bind chains the two lookups: if the file has no data for the section, or that
                // data has no answer for the question, the result is empty. For example, a
                // question added to the form after the file was created has no answer, so it gets
                // the error layout.
                var maybeAnswer = file.TryGetDataForSection(section.Id)
                    .Bind(data => data.TryGetAnswerForQuestion(question.Id));

                if (maybeAnswer.HasNoValue)
                {
                    var errorLayout = new StackLayout
                    {
                        Margin = new Thickness(5, 0, 5, 0),
                        Children =
                        {
                            new Label
                            {
                                // The question text is shown in bold above the error, so the user
                                // can tell which question is affected.
                                Text = "QUESTION: " + question.QuestionText, FontAttributes = FontAttributes.Bold,
                            },
                            new Label{ Text = "ERROR: This file was created for an old version of the form that did not have this question. Please create a new file if necessary.", TextColor = Color.Red}
                        },
                        BackgroundColor = App.Layouts.UnAnsweredBackgroundColor,
                    };
                    return errorLayout;
                }

                // The chosen cell takes the same 5-unit side margins as the error layout.
                var cell = ChooseQuestionCell(question.Settings);
                cell.Margin = new Thickness(5, 0, 5, 0);
                // Load receives the answer found above and the file's IsLocked flag.
                cell.Load(question, maybeAnswer.Value, file.IsLocked);

                return cell;
            }
        }


        #region Private Methods

        /// <summary>
        /// The checks run in a fixed order: calculated, then read-only, then type. So a calculated
        /// Text question gets an AutomaticCell rather than an EditorCell, and a read-only Date
        /// question gets an EmptyCell.
        /// </summary>
        private QuestionCellBase ChooseQuestionCell(QuestionSettings settings)
        {
            if (settings.IsCalculated)
            {
                return _automaticCell();
            }

            if (settings.ReadOnly)
            {
                return _emptyCell();
            }

            switch (settings.Type)
            {
                case QuestionType.Text:
                    return _editorCell();

                case QuestionType.Date:
                    return _datePickerCell();

                case QuestionType.DateTime:
                    return _dateTimePickerCell();

                case QuestionType.Time:
                    return _timePickerCell();

                // All three numeric types share one number field cell.
                case QuestionType.Integer:
                case QuestionType.Decimal:
                case QuestionType.Numeric:
                    return _numberFieldCell();

                case QuestionType.DropdownSingleSelect:
                    return _dropDownCell();

                // Multi-select dropdowns use the checkbox cell, just as Checkboxes do. Radio and
                // DropdownRadio share the radio cell on the next case.
                case QuestionType.DropdownMultiSelect:
                case QuestionType.Checkboxes:
                    return _checkboxCell();

                case QuestionType.Radio:
                case QuestionType.DropdownRadio:
                    return _radioboxCell();

                case QuestionType.CheckButton:
                    return _checkButtonCell();
        
                // All three sketch map variants share one sketch cell.
                case QuestionType.SketchMap:
                case QuestionType.SketchMapDraw:
                case QuestionType.SketchMapQuestion:
                        return _sketchCell();
                case QuestionType.LocationGPS:

                    // GlobalSettings.ExternalGPS is read each time a cell is chosen, so a change
                    // to it affects only cells built afterwards.
                    if (GlobalSettings.ExternalGPS)
                    {
                        return _bluetoothGeoCell();
                    }
                    else
                    {
                        return _geoCell();
                    }

                case QuestionType.Address:
                    return _addressCell();

                case QuestionType.Barcode:
                    return _barcodeCell();

                case QuestionType.Counter:
                    return _counterCell();

                // Any type not listed above falls back to an empty cell.
                default:
                    return _emptyCell();
            }

        }

        #endregion
    }
}
