/*
 * Drives a four-wheeled vehicle through its WheelColliders each frame. Update sets grip from the
 * steering angle, adds drag that grows with speed, and derives engine RPM from the front wheels.
 * It then lets ShiftGears choose a gear and applies torque for that gear. Torque goes to the front
 * wheels, and also to the rear ones when the ingameGUI four-wheel-drive flag is on. Steering is
 * read from the TouchSteering component.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Bus_Script : MonoBehaviour
{
    public WheelCollider FrontLeftWheel;
    public WheelCollider FrontRightWheel;
    public WheelCollider BackLeftWheel;
    public WheelCollider BackRightWheel;
    public float[] GearRatio;
    public int CurrentGear;
    public int gasInput;
    public bool brakeInput;
    public TouchSteering steeringInput;
    public ingameGUI ingame;
    public float EngineTorque = 600f;
    public float MaxEngineRPM = 3000f;
    public float MinEngineRPM = 1000f;
    public float EngineRPM;
    
    public void Awake()
    {
        // Keeps the device screen awake while driving.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    
    public void Start()
    {
        // Moves the rigidbody's centre of mass down one unit and left half a unit in local space.
        rigidbody.centerOfMass += new Vector3(-0.5f, -1.0f, 0);
    }

    
    
    public void Update()
    {
        // Reads the steer angle written at the end of the previous Update. Past ±22 degrees every
        // wheel drops to sideways stiffness 1; otherwise every wheel gets 100.
        if (FrontLeftWheel.steerAngle > 22 || FrontLeftWheel.steerAngle < -22 || FrontRightWheel.steerAngle > 22 || FrontRightWheel.steerAngle < -22)
        {
            SetSidewaysStiffness(FrontLeftWheel, 1);
            SetSidewaysStiffness(FrontRightWheel, 1);
            SetSidewaysStiffness(BackLeftWheel, 1);
            SetSidewaysStiffness(BackRightWheel, 1);
        }
        else
        {
            SetSidewaysStiffness(FrontLeftWheel, 100);
            SetSidewaysStiffness(FrontRightWheel, 100);
            SetSidewaysStiffness(BackLeftWheel, 100);
            SetSidewaysStiffness(BackRightWheel, 100);
        }
        
        // Drag grows with speed, so 10 m/s gives drag 0.5 and 20 m/s gives 1.
        rigidbody.drag = rigidbody.velocity.magnitude / 20;
        
        // Average front wheel rpm times the current ratio; at 800 rpm and ratio 4 this gives 3200.
        // The gear chosen by ShiftGears then sets this frame's torque.
        EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm)/2 * GearRatio[CurrentGear];
        ShiftGears();
            
        // Torque shrinks as the ratio grows, and gasInput (an int) scales or reverses it. At 600
        // torque, ratio 2 and gas 1, that is 300 per wheel.
        FrontLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear])*gasInput;
        FrontRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear])*gasInput;
        // Rear torque is written only while four-wheel drive is on.
        if(ingame.FourwdOn){
            BackLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear])*gasInput;
            BackRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear])*gasInput;
        }
        
        // A full turn input of ±1 gives ±45 degrees.
        FrontLeftWheel.steerAngle = 45 * steeringInput.normalizedTurn;
        FrontRightWheel.steerAngle = 45 * steeringInput.normalizedTurn;
    }

    /// <summary>
    /// WheelFrictionCurve is a struct, so it is copied out, changed and assigned back for the
    /// change to take effect.
    /// </summary>
    private static void SetSidewaysStiffness(WheelCollider wheel, float stiffness)
    {
        WheelFrictionCurve friction = wheel.sidewaysFriction;
        friction.stiffness = stiffness;
        wheel.sidewaysFriction = friction;
    }
    
    /// <summary>
    /// Upshift and downshift decisions use engine RPM, but the gear search uses only the front-left
    /// wheel's rpm.
    /// </summary>
    public void ShiftGears()
    {
        if (EngineRPM >= MaxEngineRPM)
        {
            int AppropriateGear = CurrentGear;
            
            // Picks the lowest gear index whose ratio keeps RPM under the maximum. With ratios {4,
            // 2} at 800 rpm, 3200 fails and 1600 passes, so the gear becomes 1. If no gear fits,
            // the gear is left as it was.
            for (int i = 0; i < GearRatio.Length; i++)
            {
                if (FrontLeftWheel.rpm * GearRatio[i] < MaxEngineRPM)
                {
                    AppropriateGear = i;
                    break;
                }
            }

            CurrentGear = AppropriateGear;
        }
        
        if (EngineRPM <= MinEngineRPM)
        {
            int AppropriateGear = CurrentGear;
            
            // Searches from the highest index down for the first gear that keeps RPM above the
            // minimum. If none does, the gear is left unchanged.
            for (int j = GearRatio.Length-1; j >= 0; j--) 
            {
                if (FrontLeftWheel.rpm * GearRatio[j] > MinEngineRPM )
                {
                    AppropriateGear = j;
                    break;
                }
            }

            CurrentGear = AppropriateGear;
        }
	}
}
