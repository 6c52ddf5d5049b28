-- Entry point: Luaer.CallMain calls Main with the Luaer component once the VM is up.
function Main(luaer)
    MAIN_RAN = true
    print("main.lua: Main ran")
end
