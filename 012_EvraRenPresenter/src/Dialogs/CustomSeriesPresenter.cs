/*
 * Presents the user-defined expression presets in a modal dialog and turns the dialog's actions
 * into calls on the expression manager. When the window opens, the view is filled with the current
 * presets. When a project opens, the view is filled with the enabled graph data units of the
 * project's reference graph data. Adding, importing, updating and removing each wrap a single
 * manager call in a try/catch, so a failing call is reported to the user instead of propagating.
 * Callers learn of a failure only from a null return, a false return, or no visible change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EvraRen.Domain.Computation.Expressions;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter.Dialogs
{
    public class CustomSeriesPresenter : MasterViewProjectLifetimeAwarePresenter<ICustomSeriesView>
    {
        protected CustomSeriesPresenter(EvraRenApplicationUiServices appServices, ICustomSeriesView view)
            : base(appServices, view) { }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();
            // The base class's opening logic runs before the preset list is pushed to the view.
            MasterView.PopulateExpressionList(ExpressionsManagerOrNull.Presets);
        }

        protected override void OnProjectOpened()
        {
            // Only enabled units are offered, so disabled graph data never reaches the dialog's
            // list.
            GraphDataUnitBase[] availableUnits = ProjectStorageOrNull
                .GetReferenceGraphData(ExternalDataBackstopType.None)
                .GetAllEnabledGraphDataUnits();
            MasterView.PopulateGraphDataList(availableUnits);
        }

        protected override void OnProjectClosing()
        {
            // Nothing is held per project here, so there is nothing to release.
            return;
        }

        public IReadOnlyList<ValueExpression> CustomSeries => ExpressionsManagerOrNull.Presets;

        public ValueExpression AddExpression(string name)
        {
            // Stays null when the manager throws, so callers must treat null as "not added".
            ValueExpression result = null;
            try
            {
                result = ExpressionsManagerOrNull.AddExpression(name);
            }
            catch (Exception e)
            {
                // The same resource key is read twice: the localized property text is shown to the
                // user, and the invariant-culture lookup becomes the problem description passed
                // with the exception.
                string problemMessage =
                    PresenterStrings.ResourceManager.GetString("cannotAddExpression",
                        CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.cannotAddExpression, problemMessage, e);
            }
            return result;
        }

        public ValueExpression ImportExpression(string filePath)
        {
            ValueExpression result = null;
            try
            {
                // The file path goes straight to the manager, and any exception from reading or
                // parsing it lands in the catch below.
                result = ExpressionsManagerOrNull.ImportExpression(filePath, true);
            }
            catch (Exception e)
            {
                string problemMessage =
                    PresenterStrings.ResourceManager.GetString("cannotImportExpression",
                        CultureInfo.InvariantCulture);
                // Unlike add and remove, this is a warning, not an error. The user's text carries
                // e.Message, and the problem text carries the whole exception as a string.
                MessageReporter.ReportWarning(
                    PresenterStrings.cannotImportExpression + Environment.NewLine + e.Message,
                    problemMessage + Environment.NewLine + e);
            }
            return result;
        }

        public bool UpdateExpression(ValueExpression oldExpression, string name,
            string exprStr, bool isVariable, GraphPhysicalUnit unit, GraphDataCategoryType category)
        {
            try
            {
                // Unit and category are combined into one value, because the manager takes them
                // together.
                CategorizedGraphPhysicalUnit graphUnit = new CategorizedGraphPhysicalUnit(unit, category);
                ExpressionsManagerOrNull.UpdateExpression(oldExpression, name, exprStr, isVariable, graphUnit);
            }
            catch (Exception e)
            {
                string problemMessage =
                    PresenterStrings.ResourceManager.GetString("cannotUpdateExpression",
                        CultureInfo.InvariantCulture);
                string message = PresenterStrings.cannotUpdateExpression + Environment.NewLine + e.Message;

                string problem = problemMessage + Environment.NewLine + e;
                MessageReporter.ReportWarning(message, problem);
                // False tells the caller the update did not go through; the message has already
                // been shown.
                return false;
            }
            return true;
        }

        public void RemoveExpressionWithConfirmation(ValueExpression expr)
        {
            // Waits on the answer's Result; any answer other than Yes leaves the expression in
            // place.
            if (MessageReporter.AskYesNoQuestion(PresenterStrings.expressionRemovalConfirmation, false).Result !=
                EnhancedDialogResult.Yes)
            {
                return;
            }

            try
            {
                ExpressionsManagerOrNull.DeleteExpression(expr);
            }
            catch (Exception e)
            {
                string problemMessage =
                    PresenterStrings.ResourceManager.GetString("cannotRemoveExpression",
                        CultureInfo.InvariantCulture);
                // A failure to delete is reported as an error, and the method returns normally.
                MessageReporter.ReportError(PresenterStrings.cannotRemoveExpression, problemMessage, e);
            }
        }
    }
}
