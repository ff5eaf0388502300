/*
 * A singleton camera that stores a projection matrix and a base view matrix. Each Update rebuilds
 * an effective view matrix from the base view. Any active quake then perturbs that copy and is
 * dropped once it reports that it has finished. Call Start before use so the effective view exists
 * without a stale quake.
 */
using Microsoft.Xna.Framework;
using SoulEngine.Core;

namespace SoulEngine.Services {
  public class CServiceCamera {
    //Static part
    private static readonly CServiceCamera m_Instance = new CServiceCamera();

    public static CServiceCamera GetInstance() {
      return m_Instance;
    }


    //Public
    public Matrix GetCameraProjectionMatrix() {
      return m_CameraProjectionMatrix;
    }
    public void SetCameraProjectionMatrix(Matrix a_ProjectionMatrix) {
      m_CameraProjectionMatrix = a_ProjectionMatrix;
    }

    public Matrix GetCameraViewMatrix() {
      return m_CameraViewMatrix;
    }
    public void SetCameraViewMatrix(Matrix a_ViewMatrix) {
      m_CameraViewMatrix = a_ViewMatrix;
    }

    public Matrix GetViewMatrix() {
      // Includes any quake shake, and is only as current as the last Start or Update.
      return m_RealViewMatrix;
    }

    public Vector3 GetCameraPosition() {
      // Position is read from and written to the translation of the base view matrix, not of the
      // effective one.
      return m_CameraViewMatrix.Translation;
    }
    public void SetCameraPosition(Vector3 a_v3Pos) {
      m_CameraViewMatrix.Translation = a_v3Pos;
    }

    /// <summary>
    /// Replaces any quake already running.
    /// </summary>
    public void StartQuake(CQuakeCamera a_Quake) {
      m_CurrentQuake = a_Quake;
    }

    public void Start() {
      // Makes the effective view match the base view right away and cancels any quake.
      m_RealViewMatrix = m_CameraViewMatrix;
      m_CurrentQuake = null;
    }

    public void Update(CTimeManager a_Time) {
      // Resetting from the base view each frame keeps quake offsets from piling up across frames.
      m_RealViewMatrix = m_CameraViewMatrix;
      // The quake edits the effective view in place using the unscaled real frame time; a true
      // result ends it.
      if (m_CurrentQuake!=null)
        if(m_CurrentQuake.UpdateQuakeCamera(a_Time.m_fRealDeltaTime, ref m_RealViewMatrix))
          m_CurrentQuake=null;
    }

    public bool IsInFrustrum(BoundingSphere a_BoundingSphere) {
      // Built from the base view, not the shaken one, so a quake does not change culling results.
      BoundingFrustum _Frustrum = new BoundingFrustum(m_CameraViewMatrix*m_CameraProjectionMatrix);
      // Only full containment counts; a sphere that crosses the frustum edge returns false.
      return (_Frustrum.Contains(a_BoundingSphere)==ContainmentType.Contains);
    }

    private Matrix m_CameraProjectionMatrix;
    private Matrix m_CameraViewMatrix;
    private Matrix m_RealViewMatrix;
    private CQuakeCamera m_CurrentQuake;
  }
}
