@rem Stand-in installer of Soft Hub 1.0.1.0, served by the server stand-in.
@start "Soft Hub 1.0.1.0" cmd /k echo Soft Hub 1.0.1.0 installer stand-in
