/*
 * Hosts the playable game, a GameField drawn on a SkiaSharp canvas. The field is initialized with
 * the surface info on its first paint and drawn again on each paint. Touches are forwarded scaled
 * to canvas pixels, and when the field returns a moved object the page reports the move and
 * repaints. AnswerGiven triggers a repaint and an alert with the answer description, and HelpAsked
 * navigates to the About page.
 */
using System;
using System.ComponentModel;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;
using Balls.Models;

namespace Balls.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    public partial class GamePage : ContentPage
    {
        GameField _gameField;

        public GamePage()
        {
            InitializeComponent();

            StartNewGame();
        }

        void NewGame_Clicked(object sender, EventArgs e)
        {
            StartNewGame();
        }

        async void GameField_AnswerGiven(object sender, int result)
        {
            canvasView.InvalidateSurface();
            await DisplayAlert("12 Balls", _gameField.GetAnswerDescription(), "OK");
        }

        void StartNewGame()
        {
            // Detach handlers from the previous field before replacing it, so the old field cannot
            // keep raising events into this page.
            if (this._gameField != null)
            {
                this._gameField.AnswerGiven -= GameField_AnswerGiven;
                this._gameField.HelpAsked -= GameField_HelpAsked;
            }
            BindingContext = this._gameField = new GameField(canvasView, new SKRect(0, 0, 1000, 1000), new SKColor(0, 0, 0));
            this._gameField.AnswerGiven += GameField_AnswerGiven;
            this._gameField.HelpAsked += GameField_HelpAsked;

            canvasView.InvalidateSurface();
        }

        private void GameField_HelpAsked(object sender, EventArgs e)
        {
            ((MainPage)Application.Current.MainPage).Navigate(MenuItemType.About);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            float skScreenDpiRatio = canvasView.CanvasSize.Width / (float)canvasView.Width;
            // A null result means the touch moved nothing, so no move is reported and no repaint
            // is requested.
            var movingObject = _gameField.OnTouchEffectAction(skScreenDpiRatio, args);
            if (movingObject != null)
            {
                _gameField.OnObjectMoved(movingObject, args);
                canvasView.InvalidateSurface();
            }
        }

        void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            // Init needs the surface size, which is only known once painting starts.
            if (!_gameField.IsInitialized)
                _gameField.Init(e.Info);

            canvas.Clear();

            _gameField.Draw(canvas);
        }
    }
}
