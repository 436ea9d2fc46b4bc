/*
 * Spawns a car from the CarsConfig entry that matches a CarType, drops it onto the ground below
 * its floor point, points the RCC camera at it, adds its GUI and applies the current driving mode.
 * ClearCar takes all of that down again, along with any physics contents handed over through
 * AddPhysicContent and the detached addon object. The driving mode toggles between drive and work
 * mode unless it is blocked, and entering work mode also pulses the car's handbrake.
 * SetDrivingMode dereferences currentCar, so SpawnCar must have produced a car first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
	public class CarController : Singleton<CarController>
	{
		[SerializeField] private CarsConfig carsConfig;
		[SerializeField] private DriveGui driveGui;
		[SerializeField] private Camera mainCamera;
		private Car currentCar;
		private DrivingMode driveMode;
		private List<Content> physicContents = new List<Content>();
		private GameObject carAddon;
		private bool blockDriveMode;

		public DrivingMode GetDriveMode => driveMode;

		public bool BlockedDriveMode => blockDriveMode;

		public CarType CurrentCarType
		{
			get
			{
				// Returns CarType.None while no car is spawned.
				if (currentCar == null)
				{
					return CarType.None;
				}
				return currentCar.Type;
			}
		}

		public Car CurrentCar => currentCar;

		public void SpawnCar(CarType type, Transform transform)
		{
			var config = FindCar(type);
			// An unknown type finds no config, and then nothing is spawned.
			if (config != null)
			{
				var car = Instantiate(config.carPrefab);
				car.transform.SetParent(parent: this.transform, worldPositionStays: false);
				car.transform.position = transform.position;
				car.transform.rotation = transform.rotation;
				currentCar = car.GetComponent<Car>();
				RaycastHit hit;

				// Casts down from the floor point and lowers the car by the hit distance, so that
				// point rests on the surface hit. With no hit, the car keeps the spawn position.
				if (currentCar.FloorTransform != null)
				if (Physics.Raycast(new Ray(currentCar.FloorTransform.transform.position, Vector3.down), out hit))
				{
					var pos = Vector3.down * hit.distance;
					car.transform.position += pos;
				}
				

				if (mainCamera != null)
				{
					mainCamera.GetComponent<RCCCarCamera>().playerCar = car.transform;
					mainCamera.GetComponent<RCCCarCamera>().Init();
					mainCamera.GetComponent<RCCCameraOrbit>().Init(car.transform);
					mainCamera.GetComponent<RCCCamManager>().ResetCamera();
				}

				var carGui = Instantiate(config.carGuiPrefab);
				driveGui.AddDriveGui(carGui);

				// Reapplies the stored mode to the new car and its GUI. This also clears any
				// drive-mode block, since blocked defaults to false.
				SetDrivingMode(driveMode);


				var addons = car.GetComponentInChildren<CarAddons>();
				if (addons != null)
                {
					// The addon is reparented to this controller and keeps its world pose, so it
					// outlives the car's destruction. ClearCar destroys it separately.
					this.carAddon = addons.gameObject;
					carAddon.transform.SetParent(parent: this.transform, worldPositionStays: true);
                }
			}
		}

		public void ClearCar()
		{
			if (mainCamera != null)
			{
				mainCamera.GetComponent<RCCCamManager>().ResetCamera();
			}

			if (currentCar != null)
			{
				DestroyObject(currentCar.gameObject);
			}

			driveGui.RemoveDriveGui();
			foreach (var content in physicContents)
			{
				DestroyObject(content.gameObject);
			}
			physicContents.Clear();

			if (carAddon != null)
            {
				Object.DestroyObject(carAddon);
				carAddon = null;
            }
		}

		public void SetDrivingMode(DrivingMode mode, bool blocked = false)
		{
			driveMode = mode;
			driveGui.SetGuiMode(driveMode);
			currentCar.ChangeDriveMode(mode);
			blockDriveMode = blocked;

			if (driveMode == DrivingMode.WorkMode)
			{
				currentCar.UpHandbreak();
			}
		}

		public void BlockCurrentDriveMode(bool blocked)
		{
			blockDriveMode = blocked;
		}

		public void SwitchDrivingMode()
		{
			if (blockDriveMode == true)
			{
				return;
			}

			if (driveMode == DrivingMode.DriveMode)
			{
				SetDrivingMode(DrivingMode.WorkMode);
			}
			else
			{
				SetDrivingMode(DrivingMode.DriveMode);
			}
		}

		public void AddPhysicContent(Content content)
		{
			content.transform.SetParent(parent: this.transform, worldPositionStays: true);
			physicContents.Add(content);
		}

        private CarConfig FindCar(CarType type)
		{
			var configIndex = System.Array.FindIndex(carsConfig.cars, config => config.carType == type);
			if (configIndex < 0)
			{
				return null;
			}
			return carsConfig.cars[configIndex];
		}
	}
}
