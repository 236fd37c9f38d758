function onMessage(message)
    luabinding:MessageFromLua("Lua received: " .. message)
end

luabinding:BindMessageFunction(onMessage)
luabinding:MessageFromLua("Hello from Lua")
