/*
 * Runs the main scene through simulated frames and pointer input to check how the camera moves and
 * how the farm menu slides. Each test loads the scene and steps one frame so its components start.
 * It then finds the component under test and advances time with Stage.Run before asserting on
 * transforms or sprites. The screen points are tied to the loaded scene's layout.
 */
using DG.Tweening;
using Fenvatec.Farm.Components;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CameraTests
    {
        [Fact]
        public void CameraStaysWithinItsBoundsAndHeight()
        {
            StartTests.LoadMainScene();
            Engine.Frame();
            var camera = Object.FindObjectOfType<CameraMovement>();
            // A huge scroll up and left must be clamped: x stops at minXMove, z at maxZMove and
            // the height at 30.
            camera.Scroll(new Vector3(-1, 1, 0), 1000);
            Stage.Run(2);
            Assert.Equal(new Vector3(camera.minXMove, 30, camera.maxZMove), camera.transform.position);

            // After Reset the camera must settle within 0.1 of 19.5 on both x and z within three
            // seconds.
            camera.Reset();
            Stage.Run(3);
            Assert.InRange(camera.transform.position.x, 19.4f, 19.6f);
            Assert.InRange(camera.transform.position.z, 19.4f, 19.6f);
        }

        [Fact]
        public void ThumbstickScrollsTheWayItIsDragged()
        {
            StartTests.LoadMainScene();
            Engine.Frame();
            var camera = Object.FindObjectOfType<CameraMovement>().transform;
            var stick = Object.FindObjectOfType<MobileControls>().ThumbStick.transform;
            var start = camera.position;
            // A press at (1180, 120) dragged 30 px left and 30 px up must tilt the stick the same
            // way and move the camera toward -x and +z without changing its height.
            Engine.SetPointer(1180, 120);
            Engine.SetButton(0, true);
            Engine.Frame();
            Engine.SetPointer(1150, 150);
            Stage.Run(0.5f);
            Assert.True(stick.localPosition.x < 0 && stick.localPosition.y > 0);
            Assert.True(camera.position.x < start.x - 1 && camera.position.z > start.z + 1);
            Assert.Equal(start.y, camera.position.y);

            Engine.SetButton(0, false);
            Engine.Frame();
            Assert.Equal(Vector3.zero, stick.localPosition);

            // Two clicks at this point must bring the camera's x back to within 0.1 of its
            // starting value.
            StartTests.ClickAt(1220, 120);
            StartTests.ClickAt(1220, 120);
            Stage.Run(3);
            Assert.InRange(camera.position.x, start.x - 0.1f, start.x + 0.1f);
        }

        [Fact]
        public void FarmMenuSlidesOpenOverTimeAndSwapsTheButton()
        {
            StartTests.LoadMainScene();
            Engine.Frame();
            var menu = Object.FindObjectOfType<FarmUiManager>();
            var button = menu.openMenuFarmBttn.GetComponent<Image>();
            Assert.Same(menu.closedImg, button.sprite);

            StartTests.ClickAt(1240, 450);
            Assert.Same(menu.openedImg, button.sprite);
            // At 0.6 s the panel must lie strictly between the two anchors, at least one unit from
            // each, and by 1.4 s it must sit exactly at the opened one.
            Stage.Run(0.6f);
            Assert.InRange(menu.farmMenuPanel.transform.position.x, menu.openedPos.position.x + 1, menu.closedPos.position.x - 1);
            Stage.Run(0.8f);
            Assert.Equal(menu.openedPos.position.x, menu.farmMenuPanel.transform.position.x);
        }
    }
}
