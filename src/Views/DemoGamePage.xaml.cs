/*
 * Hosts a demo game. It builds a DemoGameField on the canvas view, initializes it on the first
 * paint, redraws it on every paint and forwards touches scaled to canvas pixels. Starting a new
 * game replaces the field and requests a repaint.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Balls.Models;


namespace Balls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DemoGamePage : ContentPage
    {
        DemoGameField _gameField;

        public DemoGamePage()
        {
            InitializeComponent();

            StartNewGame();
        }

        void NewGame_Clicked(object sender, EventArgs e)
        {
            StartNewGame();
        }

        void StartNewGame()
        {
            BindingContext = this._gameField = new DemoGameField(canvasView, new SKRect(0, 0, 1000, 1000), new SKColor(0, 0, 0));

            canvasView.InvalidateSurface();
        }

        protected void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            // Canvas pixels per Xamarin.Forms unit: for example, a 1080-pixel-wide canvas in a
            // 360-unit-wide view gives 3.
            float skScreenDpiRatio = canvasView.CanvasSize.Width / (float)canvasView.Width;
            _gameField.OnTouchEffectAction(skScreenDpiRatio, args);
        }

        void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            // Init needs the surface info, which is only available once painting starts.
            if (!_gameField.IsInitialized)
                _gameField.Init(e.Info);

            canvas.Clear();

            _gameField.Draw(canvas);
        }       

    }
}
