/*
 * Camera helpers. One tests a renderer's bounds against the view frustum. The other projects the
 * screen's four corners onto a horizontal plane at a chosen height, giving the four-cornered area
 * of that plane that the camera sees.
 */
using UnityEngine;

public static class CameraEx
{
    public static bool IsObjectVisible(this Camera @this, Renderer renderer)
    {
        // The test uses the axis-aligned world bounds, so it returns true whenever those bounds
        // touch the frustum, even if the mesh itself is hidden behind something else.
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(@this);
        return GeometryUtility.TestPlanesAABB(frustumPlanes, renderer.bounds);
    }

    public static bool GetFrustumSlice(this Camera cam, float height, out Vector3 topLeft, out Vector3 topRight, out Vector3 bottomLeft, out Vector3 bottomRight)
    {
        // A horizontal plane at y = height with its normal pointing up.
        Plane plane = new Plane(Vector3.up, Vector3.up * height);
        float dist = 0;

        // Screen pixels count from the bottom-left, so this ray passes through the bottom-left
        // corner. Like the other three corner rays, it is inset by 2 pixels.
        Ray topLR = cam.ScreenPointToRay(2 * Vector3.one);
        Ray topRR = cam.ScreenPointToRay(Vector3.up * 2 + Vector3.right * (cam.pixelWidth - 2f));
        Ray botLR = cam.ScreenPointToRay(Vector3.up * (cam.pixelHeight - 2f) + Vector3.right * 2f);
        Ray botRR = cam.ScreenPointToRay(Vector3.right * (cam.pixelWidth - 2f) + Vector3.up * (cam.pixelHeight - 2f));

        topLeft = Vector3.zero;
        topRight = Vector3.zero;
        bottomLeft = Vector3.zero;
        bottomRight = Vector3.zero;

        // Plane.Raycast is false when the ray is parallel to the plane or meets it behind the
        // camera, as with a corner ray above the horizon. The method then returns at once, so any
        // corners not yet computed stay at zero.
        if (plane.Raycast(botLR, out dist))
        {
            topLeft = botLR.GetPoint(dist);
        }
        else
        {
            return false;
        }

        if (plane.Raycast(botRR, out dist))
        {
            topRight = botRR.GetPoint(dist);
        }
        else
        {
            return false;
        }


        if (plane.Raycast(topLR, out dist))
        {
            bottomLeft = topLR.GetPoint(dist);
        }
        else
        {
            return false;
        }


        if (plane.Raycast(topRR, out dist))
        {
            bottomRight = topRR.GetPoint(dist);
        }
        else
        {
            return false;
        }

        return true;
    }
}
